using Survival.Controllers;
using Survival.Windows;
using UnityEngine;

namespace Survival.Activities
{
    /// <summary>
    /// This activity cannot be applied. Also, this is the life-chair in case of invalid activity's selection
    /// </summary>
    public class Nothing : IActivity
    {
        public string Icon
        {
            get { return "icon-empty"; }
        }

        public int Priority
        {
            get { return -999999; }
        }

        public bool IsActual(ScreenState state)
        {
            return true;
        }

        public void Act()
        {
            D.Log("Does nothing");
        }
        
        public bool Check()
        {
            return false;
        }
    }
}
