using System.Collections;
using UnityEngine;

namespace VELMENEX
{
	public class CallbackManager : MonoBehaviour
	{
		private static CallbackManager ins;

		private static Hashtable callbacks = new Hashtable();

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
		private static void Init()
		{
			if (ins == null)
			{
				ins = new GameObject("CallbackManager").AddComponent<CallbackManager>();
				Object.DontDestroyOnLoad(ins);
			}
		}

		private void ExternCallback(string msg)
		{
			string[] array = msg.Split('|');
			string text = array[0];
			string text2 = array[1];
			string text3 = array[2];
			Debug.Log("ExternCallback = " + text + " - " + text2 + " - " + text3);
			if (string.IsNullOrEmpty(text3))
			{
				Get(text).Run(System.Enum.Parse(typeof(EventType), text2));
			}
			else
			{
				Get(text).Run<string>(System.Enum.Parse(typeof(EventType), text2), text3);
			}
		}

		public static string Set(CallbackInfo cbi)
		{
			string text = Guid.New();
			callbacks[text] = cbi;
			return text;
		}

		public static CallbackInfo Get(string guid)
		{
			if (!(callbacks[guid] is CallbackInfo result))
			{
				return new CallbackInfo();
			}
			return result;
		}
	}
}
