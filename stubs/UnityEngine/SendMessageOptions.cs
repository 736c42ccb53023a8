// Stand-in for UnityEngine.SendMessageOptions and SendMessage with options, which a message without a receiver may skip silently.
namespace UnityEngine {
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public static class SendMessageWithOptions {
		public static void SendMessage(this GameObject go, string methodName, object value, SendMessageOptions options) {
			if (options == SendMessageOptions.RequireReceiver) { go.SendMessage(methodName, value); return; }
			foreach (Component c in go.GetComponents<Component>())
				if (c is MonoBehaviour mb) Messages.Send(mb, methodName, value);
		}
	}
}
