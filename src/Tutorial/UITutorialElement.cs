using UnityEngine;

namespace Tutorial
{
    /// <summary>
    /// One tutorial step's highlight, known by the step's Uid; shown while the step runs.
    /// </summary>
    public class UITutorialElement : MonoBehaviour
    {
        public string Uid;

        public void Activate()
        {
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }
    }
}
