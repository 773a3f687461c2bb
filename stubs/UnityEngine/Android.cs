// Stand-in for Unity's bridge to Android Java (AndroidJavaClass, AndroidJavaObject). The only class
// with anything behind it is com.unity3d.player.UnityPlayer, whose currentActivity is the ad
// network's stand-in (AdNetwork/AdNetworkActivity.cs).
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public virtual void Call(string methodName, params object[] args)
        {
        }

        public virtual T Call<T>(string methodName, params object[] args)
        {
            return default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        private readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            bool activity = className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity";
            return activity ? (T)(object)AdNetworkActivity.current : default;
        }
    }
}
