/*
 * Routes messages from native code to registered C# callbacks. Before the first scene loads, Init
 * creates a persistent object named CallbackManager to receive them; Set stores a CallbackInfo
 * under a new GUID, and ExternCallback splits "guid|event|arg" and runs the stored callback.
 */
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
			string[] parts = msg.Split('|');
			string guid = parts[0];
			string eventName = parts[1];
			string arg = parts[2];
			Debug.Log("ExternCallback = " + guid + " - " + eventName + " - " + arg);
			if (string.IsNullOrEmpty(arg))
			{
				Get(guid).Run(System.Enum.Parse(typeof(EventType), eventName));
			}
			else
			{
				Get(guid).Run<string>(System.Enum.Parse(typeof(EventType), eventName), arg);
			}
		}

		public static string Set(CallbackInfo cbi)
		{
			string guid = Guid.New();
			callbacks[guid] = cbi;
			return guid;
		}

		/// <summary>
		/// An unknown GUID yields a fresh empty CallbackInfo instead of null, so ExternCallback can
		/// call Run directly.
		/// </summary>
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
