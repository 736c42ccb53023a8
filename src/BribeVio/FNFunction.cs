/*
 * Describes a callable. A script function is identified by its definition and end lines and run by
 * FNExecutor; a native function is backed by a delegate that receives the calling executor and one
 * argument object.
 */
using UnityEngine;

namespace BribeVio
{
	public class FNFunction
	{
		public delegate FNObject FNFunctionDelegate(FNExecutor executor, FNObject obj);

		public FNFunctionDelegate m_callDelegate;
		public string m_name = string.Empty;
		public int m_startLine = -1;
		public int m_endLine = -1;

		public FNFunction()
		{
		}

		public FNFunction(string name, int start, int end)
		{			
			m_name = name;
			m_startLine = start;
			m_endLine = end;		
		}
		
		public FNFunction(string name, FNFunctionDelegate callDelegate)
		{			
			m_name = name;
			m_callDelegate = callDelegate;			
		}

		/// <summary>
		/// Counts as a script function only when both lines are set; the delegate constructor
		/// leaves them at -1.
		/// </summary>
		public bool IsScriptFunction()
		{
			return (m_startLine != -1 && m_endLine != -1);
		}
		
		public FNObject Call(FNExecutor executor, FNObject obj)
		{
			if (m_callDelegate != null)
				return m_callDelegate(executor, obj);

			return null;
		}
	}
}
