// Stands in for the Facebook SDK's example menu base (Facebook.Unity.Example.MenuBase) and Constants.
using UnityEngine;

namespace Facebook.Unity
{
    public static class Constants
    {
        public static bool IsMobile
        {
            get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }
        }
    }
}

namespace Facebook.Unity.Example
{
    public abstract class MenuBase : MonoBehaviour
    {
        string lastResponse = "";

        protected abstract void GetGui();

        protected void OnGUI()
        {
            GetGui();
            if (lastResponse != "")
                GUILayout.Label(lastResponse);
        }

        protected bool Button(string label)
        {
            return GUILayout.Button(label);
        }

        protected void HandleResult(IResult result)
        {
            if (!string.IsNullOrEmpty(result.Error))
                lastResponse = "Error: " + result.Error;
            else if (result.Cancelled)
                lastResponse = "Cancelled: " + result.RawResult;
            else
                lastResponse = result.RawResult;
        }
    }
}
