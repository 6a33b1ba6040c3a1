using System;
using System.Collections.Generic;

namespace Survival.Windows
{
    /// <summary>Yes/no question popup, opened with the message key and the answers' actions: yes runs them.</summary>
    public class YesNoPopupManager : Popup<KeyValuePair<string, Action[]>>
    {
        protected override string Text()
        {
            return Localization.Get(Param.Key);
        }

        protected override void Ok()
        {
            Array.ForEach(Param.Value, action => action());
        }
    }
}
