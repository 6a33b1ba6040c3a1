using System;

namespace Survival.Windows
{
    /// <summary>
    /// Popup shown when the containers are full, opened with the actions to run once space is
    /// made: its OK runs them.
    /// </summary>
    public class NotEnoughSpacePopupManager : Popup<Action[]>
    {
        protected override string Text()
        {
            return Localization.Get("NotEnoughSpace");
        }

        protected override void Ok()
        {
            Array.ForEach(Param, action => action());
        }
    }
}
