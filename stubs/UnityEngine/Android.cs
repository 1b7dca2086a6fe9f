// Stand-in for the engine's Android bridge: a device with no Java side, which logs each call and answers blanks.
namespace UnityEngine
{
	public class AndroidJavaObject : System.IDisposable
	{
		private string _name;

		public AndroidJavaObject(string p_className, params object[] p_args)
		{
			_name = p_className;
			Log("new", p_args);
		}

		// An answer from the missing Java side.
		private protected AndroidJavaObject(string p_name, bool p_answer)
		{
			_name = p_name;
		}

		public void Call(string p_methodName, params object[] p_args)
		{
			Log(p_methodName, p_args);
		}

		public ReturnType Call<ReturnType>(string p_methodName, params object[] p_args)
		{
			return Answer<ReturnType>(p_methodName, p_args);
		}

		public ReturnType CallStatic<ReturnType>(string p_methodName, params object[] p_args)
		{
			return Answer<ReturnType>(p_methodName, p_args);
		}

		public FieldType GetStatic<FieldType>(string p_fieldName)
		{
			return Answer<FieldType>(p_fieldName, null);
		}

		/// <summary>
		/// Does nothing here, unlike the engine, which releases the Java reference.
		/// </summary>
		public void Dispose()
		{
		}

		public override string ToString()
		{
			return _name;
		}

		private T Answer<T>(string p_member, object[] p_args)
		{
			Log(p_member, p_args);
			if (typeof(T) == typeof(string))
				return (T)(object)string.Empty;
			if (typeof(T) == typeof(AndroidJavaObject))
				return (T)(object)new AndroidJavaObject(_name + "." + p_member, true);
			return default(T);
		}

		private void Log(string p_member, object[] p_args)
		{
			Debug.Log("Android stand-in: " + _name + "." + p_member + (p_args == null ? "" : "(" + string.Join(", ", p_args) + ")"));
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string p_className) : base(p_className, true)
		{
			Debug.Log("Android stand-in: class " + p_className);
		}
	}
}
