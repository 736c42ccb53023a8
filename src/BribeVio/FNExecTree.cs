/*
 * Binary expression tree node: one per operator, call or leaf operand.
 */
using UnityEngine;

namespace BribeVio
{
	public class FNExecTree
	{
		public enum Operation
		{
			CALL_FUNCTION,
			MAKE_VARIABLE,
			ASSIGN_VARIABLE,
			COMPARISON,
			ARITHMETIC,
			LOGICAL,
			NONE
		};

		public FNExecTree m_left;
		public FNExecTree m_right;
		public string m_data = string.Empty;

		public Operation m_operation = Operation.NONE;
		/// <summary>
		/// Call or variable name, operator symbol, or leaf text for NONE.
		/// </summary>
		public string m_opData = string.Empty;

		public bool m_complete = false;
		public FNObject m_result = null;
	}
}
