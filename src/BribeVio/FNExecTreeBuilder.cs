using UnityEngine;

namespace BribeVio
{
	public class FNExecTreeBuilder
	{
		// Strip surrounding round brackets from data ("(5 + 6)" becomes "5 + 6"), otherwise trim spaces
		private static string StripDataOfBrackets(string data)
		{
			// Removes one outer pair without trimming inside, only when the first bracket closes at
			// the end: "(1 + 2) * (3 + 4)" keeps its brackets. Because the test runs before
			// trimming, "(5) " loses its spaces on this pass and its brackets on the next. Empty
			// data throws IndexOutOfRangeException here.
			if ((data[0] == '(') && (data[data.Length - 1] == ')') && ClosingBracket(data) == data.Length - 1)
			{
				return data.Substring(1, data.Length - 2);
			}

			// Trimming always keeps one character, so "   " becomes " ".
			while ((data.Length > 1) && (data[0] == ' '))
			{
				data = data.Substring(1, data.Length - 1);
			}

			while ((data.Length > 1) && (data[data.Length - 1] == ' '))
			{
				data = data.Substring(0, data.Length - 1);
			}

			return data;
		}

		// Index of the bracket that closes the one at index 0, or -1.
		private static int ClosingBracket(string data)
		{
			int depth = 0;
			for (int i = 0; i < data.Length; ++i)
			{
				if (data[i] == '(')
					depth++;
				else if (data[i] == ')' && --depth == 0)
					return i;
			}
			return -1;
		}

		// Check if operation is a function call ("Exec(5 + 6)" call to exec with the result of 5 + 6)
		private static bool GetFunctionCallData(string data, out string opData, out string opChild)
		{
			// Get the index of the first set of round brackets
			int bracketStart = -1;
			int bracketEnd = -1;
			int numBrackets = 0;
			// Both indices end on the last top-level bracket group. "f(a)(b)" gives opData "f(a)"
			// and child "b".
			for (int i = 0; i < data.Length; ++i)
			{
				if (data[i] == '(')
				{
					if (numBrackets == 0)
					{
						bracketStart = i;
					}

					numBrackets++;
				}
				else if (data[i] == ')')
				{
					numBrackets--;

					if (numBrackets == 0)
					{
						bracketEnd = i;
					}
				}
			}
			
			// If there's no preceeding text or not nested brackets this doesn't define a function
			if ((bracketStart > 0) && (bracketEnd == (data.Length - 1)))
			{				
				// Do a similar test backwards but end on any character, folloed by a bracket and nothing else
				bool functionCall = true;
				// Any operator character before the bracket makes this an expression, so "a +
				// f(x)" falls through to arithmetic.
				for (int i = 0; i < bracketStart; ++i)
				{
					if (data[i] == '=' ||
					    data[i] == '<' ||
					    data[i] == '>' ||
					    data[i] == '&' ||
					    data[i] == '|' ||
					    data[i] == '+' ||
					    data[i] == '-' ||
					    data[i] == '*' ||
					    data[i] == '/' ||
					    data[i] == '%' ||
					    data[i] == '\\' ||
					    data[i] == '\'' ||
					    data[i] == '^' ||
					    data[i] == '[' ||
					    data[i] == '#')
					{
						functionCall = false;
						break;
					}
				}

				if (functionCall)
				{
					// "Exec(5 + 6)" has bracketStart 4 and bracketEnd 10, giving "Exec" and "5 +
					// 6".
					opData = data.Substring(0, bracketStart);
					opChild = data.Substring(bracketStart + 1, bracketEnd - 1 - bracketStart);
					return true;
				}
			}

			opData = null;
			opChild = null;
			return false;
		}

		// Check if operation is a variable declaration ("object name")
		private static bool GetMakeVariableData(string data, out string opData)
		{
			if ((data.Length > 7) && (data.Substring(0, 7).CompareTo("object ") == 0))
			{
				// The name is the second space-separated word: "object hp" gives "hp".
				opData = data.Split(' ')[1];
				return true;
			}

			opData = null;
			return false;
		}

		// Check if operation is an assignment ("name = 5")
		// There are no brackets in this operation!
		private static bool GetAssignVariableData(string data, out string opData, out string opChild)
		{
			// Get the index of the first '=' symbol
			int equals = -1;
			for (int i = 0; i < data.Length; ++i)
			{
				if (data[i] == '=')
				{
					equals = i;
					break;
				}
			}
			
			// If there's an '=' symbol somewhere in the middle of the data
			if ((equals > 0) && (equals < data.Length))
			{
				// Only the first '=' splits: "hp = 5" gives "hp " and " 5". Spaces are stripped
				// when nodes are built.
				opData = data.Substring(0, equals);
				opChild = data.Substring(equals + 1, data.Length - equals - 1);
				return true;
			}
			
			opData = null;
			opChild = null;
			return false;
		}
		
		// Check if operation is a comparison ("5 < 4")
		// There are no brackets in this operation!
		private static bool GetComparisonData(string data, out string opData, out string opChild1, out string opChild2)
		{
			// Get the index of the first '==', '!=', '>=' or '<=' symbol
			if (data.Contains("==") || data.Contains(">=") || data.Contains("<=") || data.Contains("!="))
			{
				// Get the index of the '=' symbol
				int equals = -1;
				for (int i = 0; i < data.Length; ++i)
				{
					if (data[i] == '=')
					{
						equals = i;
						break;
					}
				}
				
				// If it was found write the op/child data and return
				if ((equals > 0) && (equals < data.Length - 1))
				{
					// Only the first '=' is inspected. "a <= b" finds it at 3, sees '<' before it,
					// and gives "<=" with "a " and " b".
					if (data[equals + 1] == '=')
					{
						opData = "==";
						opChild1 = data.Substring(0, equals);
						opChild2 = data.Substring(equals + 2, data.Length - equals - 2);
						return true;
					}
					else if (data[equals - 1] == '>' || data[equals - 1] == '<' || data[equals - 1] == '!')
					{
						opData = string.Empty + data[equals - 1] + '=';
						opChild1 = data.Substring(0, equals - 1);
						opChild2 = data.Substring(equals + 1, data.Length - equals - 1);
						return true;
					}
				}
			}
			
			// Get the index of the first '>' or '<' symbol
			int lessOrGreater = -1;
			// A single '<' or '>' at index 0 is rejected, since it has no left side.
			for (int i = 0; i < data.Length; ++i)
			{
				if (data[i] == '>' || data[i] == '<')
				{
					lessOrGreater = i;
					break;
				}
			}
			
			// If it was found write the op/child data and return
			if ((lessOrGreater > 0) && (lessOrGreater < data.Length))
			{
				opData = string.Empty + data[lessOrGreater];
				opChild1 = data.Substring(0, lessOrGreater);
				opChild2 = data.Substring(lessOrGreater + 1, data.Length - lessOrGreater - 1);
				return true;
			}
			
			opData = null;
			opChild1 = null;
			opChild2 = null;
			return false;
		}

		// Check if operation is arithmetic ("5 + 4")
		private static bool GetArithmeticData(string data, out string opData, out string opChild1, out string opChild2)
		{
			// Get the index of the lowest priority arithmetic symbol, preferring those not in brackets
			int numBrackets = 0;
			int[] operationScores = new int[data.Length];
			// A '+' or '-' with no operand before it, as in "-5" or "a + -3", is a sign.
			bool isSign = true;
			for (int i = 0; i < data.Length; ++i)
			{
				operationScores[i] = int.MaxValue;
				
				if (data[i] == '(')
				{
					numBrackets++;
				}
				else if (data[i] == ')')
				{
					numBrackets--;
				}
				else if ((data[i] == '+' || data[i] == '-') && !isSign)
				{
					// Each bracket level adds 10, so any top-level operator beats a bracketed one.
					// In "(1 + 2) * 3" '+' scores 11 and '*' scores 2, so '*' splits.
					operationScores[i] = numBrackets * 10 + 1;
				}
				else if (data[i] == '*' || data[i] == '/' || data[i] == '%')
				{
					operationScores[i] = numBrackets * 10 + 2;
				}

				if (data[i] != ' ')
				{
					isSign = "(+-*/%".IndexOf(data[i]) >= 0;
				}
			}
			
			// The lowest score wins, and <= keeps the rightmost on ties, so equal operators group
			// from the left: "10 - 4 - 3" is (10 - 4) - 3. Without an operator "-5" stays a leaf.
			int lowestScore = int.MaxValue;
			int opIndex = -1;
			for (int i = 0; i < data.Length; ++i)
			{
				if (operationScores[i] <= lowestScore && operationScores[i] != int.MaxValue)
				{
					lowestScore = operationScores[i];
					opIndex = i;
				}
			}
			
			// If it was found write the op/child data and return
			if ((opIndex > 0) && (opIndex < data.Length))
			{
				opData = string.Empty + data[opIndex];
				opChild1 = data.Substring(0, opIndex);
				opChild2 = data.Substring(opIndex + 1, data.Length - opIndex - 1);
				return true;
			}
			
			opData = null;
			opChild1 = null;
			opChild2 = null;
			return false;
		}

		// Check if operation is logical ("5 && 4")
		private static bool GetLogicalData(string data, out string opData, out string opChild1, out string opChild2)
		{
			// Get the index of the lowest priority '||' or '&&' symbol, preferring those not in brackets
			int numBrackets = 0;
			int[] operationScores = new int[data.Length];
			for (int i = 0; i < data.Length; ++i)
			{
				operationScores[i] = int.MaxValue;
				
				if (data[i] == '(')
				{
					numBrackets++;
				}
				else if (data[i] == ')')
				{
					numBrackets--;
				}
				else if (data[i] == '|')
				{
					// '|' scores below '&', so "a && b || c" splits at "||" into "a && b " and "
					// c".
					operationScores[i] = numBrackets * 10 + 1;
				}
				else if (data[i] == '&')
				{
					operationScores[i] = numBrackets * 10 + 2;
				}
			}

			int lowestScore = int.MaxValue;
			int opIndex = -1;
			for (int i = 0; i < data.Length; ++i)
			{
				if (operationScores[i] < lowestScore)
				{
					lowestScore = operationScores[i];
					opIndex = i;
				}
			}

			// If it was found outside brackets write the op/child data and return
			if ((opIndex > 0) && (opIndex < (data.Length - 1)) && (data[opIndex] == data[opIndex + 1]) && (lowestScore < 10))
			{
				// Reached only for a doubled symbol; a single '&' or '|' is not treated as
				// logical.
				opData = string.Empty + data[opIndex] + data[opIndex];
				opChild1 = data.Substring(0, opIndex);
				opChild2 = data.Substring(opIndex + 2, data.Length - opIndex - 2);
				return true;
			}

			opData = null;
			opChild1 = null;
			opChild2 = null;
			return false;
		}

		// Try to sort of the data for a node and build it's children
		private static void ConstructTreeChildren(FNExecTree tree)
		{
			string childData = StripDataOfBrackets(tree.m_data);
			// Each failed test writes null to its outs, so only the matched test's children are
			// set.
			string opData = null;
			string opChild1 = null;
			string opChild2 = null;

			// Test order sets precedence. Comparison comes before assignment because both find the
			// first '=', and "a == b" must not become an assignment. A comparison joined to
			// another by a top-level logical operator splits there first, so in "a < b && c"
			// "&&" is the root.
			if (GetFunctionCallData(childData, out opData, out opChild2))
			{
				// The argument is the only child and goes to m_right.
				tree.m_operation = FNExecTree.Operation.CALL_FUNCTION;
				tree.m_opData = StripDataOfBrackets(opData);
			}
			else if (GetMakeVariableData(childData, out opData))
			{
				tree.m_operation = FNExecTree.Operation.MAKE_VARIABLE;
				tree.m_opData = StripDataOfBrackets(opData);
			}
			else if (GetComparisonData(childData, out opData, out opChild1, out opChild2) && GetLogicalData(childData, out opData, out opChild1, out opChild2))
			{
				tree.m_operation = FNExecTree.Operation.LOGICAL;
				tree.m_opData = StripDataOfBrackets(opData);
			}
			else if (GetComparisonData(childData, out opData, out opChild1, out opChild2))
			{
				tree.m_operation = FNExecTree.Operation.COMPARISON;
				tree.m_opData = StripDataOfBrackets(opData);
			}
			else if (GetAssignVariableData(childData, out opData, out opChild2))
			{
				// The target name stays in m_opData; the value becomes m_right.
				tree.m_operation = FNExecTree.Operation.ASSIGN_VARIABLE;
				tree.m_opData = StripDataOfBrackets(opData);
			}
			else if (GetArithmeticData(childData, out opData, out opChild1, out opChild2))
			{
				tree.m_operation = FNExecTree.Operation.ARITHMETIC;
				tree.m_opData = StripDataOfBrackets(opData);
			}
			else if (GetLogicalData(childData, out opData, out opChild1, out opChild2))
			{
				tree.m_operation = FNExecTree.Operation.LOGICAL;
				tree.m_opData = StripDataOfBrackets(opData);
			}
			else
			{
				tree.m_operation = FNExecTree.Operation.NONE;
				tree.m_opData = childData;
			}

			// Empty children are skipped, because stripping indexes data[0]. As a result, "hp ="
			// gets no right child.
			if ((opChild1 != null) && (opChild1.Length > 0))
			{
				// Each child is stripped twice, here and at the top of its own build, so "((5))"
				// ends as "5".
				tree.m_left = GetTreeFromData(opChild1);
				ConstructTreeChildren(tree.m_left);
			}

			if ((opChild2 != null) && (opChild2.Length > 0))
			{
				tree.m_right = GetTreeFromData(opChild2);
				ConstructTreeChildren(tree.m_right);
			}
		}

		// Get a execution tree from a string of data
		public static FNExecTree GetTreeFromData(string data)
		{
			FNExecTree tree = new FNExecTree();
			tree.m_data = StripDataOfBrackets(data);
			return tree;
		}

		// Build a tree from a string of data
		public static FNExecTree BuildTree(string treeData)
		{
			FNExecTree tree = GetTreeFromData(treeData);
			ConstructTreeChildren(tree);
			return tree;
		}
	}
}
