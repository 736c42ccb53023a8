/*
 * Static helpers for the interpreter: a quote-aware comma splitter used when parsing literal
 * lists, and the native functions FNParser registers as built-ins. Each native takes the calling
 * executor and a single argument object.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BribeVio
{
	/// <summary>
	/// 脚本工具类
	/// </summary>
	public class FNUtils
	{
		public FNUtils ()
		{
		}

		public static void PrintExecTree(FNExecTree tree)
		{
			if (tree != null)
			{
				PrintExecTree(tree.m_left);
				PrintExecTree(tree.m_right);
			}
		}

		/// <summary>
		/// Splits on commas outside single quotes, using -1 and data.Length as the outer bounds.
		/// For example, 1,'a,b',3 gives 1, 'a,b' and 3, and text without commas yields one part.
		/// </summary>
		public static string[] SplitDataByComma(string data)
		{
			// a = FF([2,4], 3);
            // a = 'hello world';
            // skip ' ' quote pair	
			List<int> splitPos = new List<int>();
			splitPos.Add(-1);
			bool skipQuote = false;
			for (int i = 0; i < data.Length; ++i)
			{
				if(data[i] == '\'')
					skipQuote = !skipQuote;
				if (data[i] == ',' && !skipQuote)
				{
					splitPos.Add(i);
				}
			}
			splitPos.Add(data.Length);
			string[] subs = new string[splitPos.Count - 1];
			for (int i = 0; i < splitPos.Count - 1; ++i)
			{
				subs[i] = data.Substring(splitPos[i] + 1, splitPos[i + 1] - splitPos[i] - 1);
			}

			return subs;
		}

		#region Built-in functions

		/// <summary>
		/// Fills every slot with an empty object, so elements are NONE values rather than null.
		/// </summary>
		public static FNObject MakeArray(FNExecutor executor, FNObject obj)
		{
			int size = obj.GetInt();
			FNObject array = new FNObject();
			array.MakeArray(size);
			for (int i = 0; i < size; ++i)
			{
				array.SetArrayValue(i, new FNObject());
			}

			return array;
		}

		/// <summary>
		/// Expects a three-element list (array, index, value) and stores the value object itself.
		/// When the first element resolves to a variable, that variable is changed in place.
		/// </summary>
		public static FNObject SetArray(FNExecutor executor, FNObject obj)
		{
			if (obj.IsArray())
			{
				FNObject array = obj.GetArrayValue(0);
				array.SetArrayValue(obj.GetArrayValue(1).GetInt(), obj.GetArrayValue(2));
			}
			return null;
		}

		public static FNObject ArraySize(FNExecutor executor, FNObject obj)
		{
			return new FNObject(obj.GetArraySize());
		}

		public static FNObject Print(FNExecutor executor, FNObject obj)
		{
			return null;
		}

		/// <summary>
		/// Unity's Time.time: seconds since the game started, as a float.
		/// </summary>
		public static FNObject GetTime(FNExecutor executor, FNObject obj)
		{
			return new FNObject(Time.time);
		}

		public static FNObject ToString(FNExecutor executor, FNObject obj)
		{
			return new FNObject(obj.GetString());
		}
		
		/// <summary>
		/// A string argument is looked up as a variable name, indexes allowed, giving null when it
		/// is absent; any other argument gives an empty object.
		/// </summary>
		public static FNObject FindObject(FNExecutor executor, FNObject obj)
		{
			FNObject variable = null;
			if (obj.m_type == FNObject.ObjType.STRING)
			{
				variable = executor.FindVariable(obj.GetString());
			}
			else
			{
				variable = new FNObject();
			}
			
			return variable;
		}

		public static FNObject IsObject(FNExecutor executor, FNObject obj)
		{
			return new FNObject(obj != null);
		}

		public static FNObject IsNull(FNExecutor executor, FNObject obj)
		{
			return new FNObject(obj.IsNull());
		}

		public static FNObject GetCurrentLine(FNExecutor executor, FNObject obj)
		{
			return new FNObject(executor.m_currentLine);
		}

		public static FNObject GetCurrentFunction(FNExecutor executor, FNObject obj)
		{
			return new FNObject(executor.m_function.m_name);
		}

		#endregion
	}
}
