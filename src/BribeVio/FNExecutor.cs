/*
 * Runs a loaded script one line at a time. Each line's text from the parser is built into an
 * expression tree, and RunTree evaluates that tree bottom-up. The block keywords if, while,
 * function and end are tracked on a stack of active instructions, which decides which lines are
 * skipped and where a while loops back. Function definitions are not executed; they are registered
 * with the parser when their end line is reached, and each call to one gets its own child executor
 * with separate locals. A yield, or a called function that yields, stops the run with
 * m_currentLine left on that line. For an executor running a function, Resume continues from that
 * line with the block stack intact.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace BribeVio
{
	/// <summary>
	/// 引擎的执行器，用于执行脚本
	/// </summary>
	public class FNExecutor
	{
		/// <summary>
		/// One open block on the stack. m_line is the opener's line: a true while jumps back to it,
		/// and a function definition records it as its start. m_result is the if/while condition,
		/// and m_name is the defined function's name.
		/// </summary>
		private class Instruction
		{
			public InstructionID m_ID;
			public string m_name;
			public int m_line;
			public bool m_result;

			public Instruction(InstructionID id, int line)
			{
				m_ID = id;
				m_name = string.Empty;
				m_line = line;
				m_result = false;
			}
		}

		public enum InstructionID
		{
			IF,
			WHILE,
			FUNCTION
		};

		// 所在的解析器
		private FNParser m_parser;
		// 是否正在执行
		private bool m_running;
		// 是否执行完毕
		private bool m_finished;
		// 执行的函数
		public FNFunction m_function;
		// 函数执行结果
		public FNObject m_result;

		/// <summary>
		/// -1 means nothing has run yet; after a run it holds the line where the run paused, or the
		/// line after the end line once it finished, which Run() and Resume() compare against the
		/// end line to decide whether execution finished.
		/// </summary>
		public int m_currentLine = -1;
		// 局部变量
		public List<FNObject> m_variables = new List<FNObject>();

		// 当前正在执行的指令
		private List<Instruction> m_instructionsActive = new List<Instruction>();
		// A called script function that paused; its line runs again on Resume and goes on with it.
		private FNExecutor m_callee;

		public FNExecutor(FNParser parser)
		{
			m_parser = parser;
		}

		/// <summary>
		/// Resets all run state, including the block stack and any paused callee. RunFunction and
		/// Run() call it first; Resume does not, which is how a paused run keeps its open blocks.
		/// </summary>
		public void Clear()
		{
			m_running = false;
			m_finished = false;
			m_function = null;
			m_currentLine = -1;
			m_variables.Clear();
			m_result = null;
			m_instructionsActive.Clear();
			m_callee = null;
		}

		/// <summary>
		/// Returns early in two cases: a yield that is not on startLine, and a nested script call
		/// that paused (RunTree returned false). Both leave m_currentLine on that line, so
		/// re-entering with it as startLine reruns it. Because a yield on startLine is passed over,
		/// resuming from a yield line continues past it.
		/// </summary>
		public void Run(int startLine, int endLine)
		{		
			for (int i = startLine; i <= endLine; ++i)
			{
				m_currentLine = i;
				Instruction instruction = null;
				// MakeTree gives null for blank lines and lines starting with a backslash, so
				// those lines do nothing.
				FNExecTree tree = MakeTree(i);
				if (tree == null)
					continue;

				if (tree.m_opData.CompareTo("end") == 0)
				{
					// An end with no open block indexes -1 and throws, which the public entry
					// points report together with the line.
					instruction = m_instructionsActive[m_instructionsActive.Count - 1];
					if (instruction.m_ID == InstructionID.FUNCTION)
						m_parser.AddGlobalFunction(instruction.m_name, instruction.m_line, m_currentLine);
					m_instructionsActive.RemoveAt(m_instructionsActive.Count - 1);
				}
				// While the innermost block is false or is a function definition, lines are
				// skipped, but nested if/while/function openers are still pushed (as a false if)
				// so their "end" lines pop the right entry.
				if (m_instructionsActive.Count > 0)
				{
					Instruction top = m_instructionsActive[m_instructionsActive.Count - 1];
					if (!top.m_result || top.m_ID == InstructionID.FUNCTION)
					{
						if (tree.m_opData.CompareTo("if") == 0 || tree.m_opData.CompareTo("function") == 0)
						{
							instruction = new Instruction(InstructionID.IF, i);
							m_instructionsActive.Add(instruction);
						}
						else if (tree.m_opData.CompareTo("while") == 0)
						{
							instruction = new Instruction(InstructionID.WHILE, i);
							m_instructionsActive.Add(instruction);
						}
						continue;
					}
				}

				// The function line itself is still evaluated below, so its tree yields the name
				// that is stored on this entry.
				if (tree.m_opData.CompareTo("function") == 0)
				{
					instruction = new Instruction(InstructionID.FUNCTION, i);
					m_instructionsActive.Add(instruction);
				}
				if (tree.m_opData.CompareTo("if") == 0)
				{
					instruction = new Instruction(InstructionID.IF, i);
					m_instructionsActive.Add(instruction);
				}
				else if (tree.m_opData.CompareTo("while") == 0)
				{
					instruction = new Instruction(InstructionID.WHILE, i);
					m_instructionsActive.Add(instruction);
				}
				else if (tree.m_opData.CompareTo("yield") == 0 && i > startLine)
				{
					return;
				}

				// For if and while lines, this computes the condition that is stored on the entry
				// pushed above.
				bool result = RunTree(tree);
				if (!result)
					return;

				if (tree.m_opData.CompareTo("return") == 0 && m_function != null)
				{
					m_result = new FNObject(tree.m_result);
					// Leaving the loop makes the caller treat the function as finished.
					break;
				}

				// instruction is set either by a newly pushed opener or by the "end" that just
				// popped a block.
				if (instruction != null)
				{
					if (instruction.m_ID == InstructionID.FUNCTION)
					{
						instruction.m_name = tree.m_result.GetString();
					}
					else if (tree.m_opData.CompareTo("end") != 0)
					{
						instruction.m_result = tree.m_result.GetBool();
					}
					else if (instruction.m_ID == InstructionID.WHILE && instruction.m_result)
					{
						// Setting i to the while line minus one lets ++i land on the while itself,
						// so its condition is re-evaluated and a fresh entry is pushed. For
						// example, with while on 5 and end on 9, i becomes 4 and then 5.
						i = instruction.m_line - 1;
						// Back in the loop, a yield on the first line stops the run again.
						startLine = -1;
					}
				}
			}
			m_currentLine = endLine + 1;
		}

		/// <summary>
		/// Runs the whole loaded script as top-level code with no current function. Any exception
		/// is rethrown with the current line number and that line's raw text.
		/// </summary>
		public void Run()
		{
			Clear();
			m_running = true;
			m_finished = false;
			m_function = null;
			int linesCount = m_parser.GetLinesCount();
			try
			{
				Run(0, linesCount - 1);
			}
			catch (System.Exception ex)
			{
				throw new System.InvalidOperationException("Error on line " + m_currentLine + " Message: " + ex.Message + "\n"
					+ "Line data: " + m_parser.GetLineData(m_currentLine));
			}

			// Only a run that went past the last line counts as finished; a yield, even on the last
			// line, leaves m_finished false so Resume() can continue.
			if (m_currentLine == linesCount)
				m_finished = true;
		}

		/// <summary>
		/// Runs the body of a script function, the lines strictly between its definition and end
		/// lines, with the given objects as locals. It counts as finished when m_currentLine
		/// reaches the end line, that is endLine - 1 + 1.
		/// </summary>
		public void RunFunction(FNFunction function, List<FNObject> variables)
		{
			Clear();
			m_running = true;
			m_finished = false;
			m_function = function;
			m_variables.Clear();
			// The objects themselves are added, not copied; the caller builds them.
			foreach (FNObject v in variables)
			{
				m_variables.Add(v);
			}
			try
			{
				Run(m_function.m_startLine + 1, m_function.m_endLine - 1);
			}
			catch (System.Exception ex)
			{
				throw new System.InvalidOperationException("Error on line " + m_currentLine + " Message: " + ex.Message + "\n"
					+ "Line data: " + m_parser.GetLineData(m_currentLine));
			}

			if (m_currentLine == m_function.m_endLine)
				m_finished = true;
		}

		/// <summary>
		/// Continues a paused function from m_currentLine, which reruns the paused line. It does
		/// nothing when no function is set or the line is outside the body, so a top-level run or a
		/// finished function is left as it is.
		/// </summary>
		public void Resume()
		{
			if (m_function != null && m_currentLine >= m_function.m_startLine && m_currentLine < m_function.m_endLine)
			{
				try
				{
					Run(m_currentLine, m_function.m_endLine - 1);
				}
				catch (System.Exception ex)
				{
					throw new System.InvalidOperationException("Error on line " + m_currentLine + " Message: " + ex.Message + "\n" 
						+ "Line data: " + m_parser.GetLineData(m_currentLine));
				}
				if (m_currentLine == m_function.m_endLine)
					m_finished = true;
			}
		}

		public bool IsRunning()
		{
			return m_running;
		}

		public bool HasFinished()
		{
			return m_finished;
		}

		private FNExecTree MakeTree(int line)
		{
			string data = m_parser.GetCleanLineData(line);
			if (data.Length == 0 || data[0] == '\\')
				return null;

			return FNExecTreeBuilder.BuildTree(data);
		}

		/// <summary>
		/// Turns leaf text into a value, trying in this order: a variable (with optional [i]
		/// indexes), a comma list, true/false, a quoted string, an int, a float parsed with
		/// invariant culture, and finally the raw text as a string. Because variables are tried
		/// first, a variable named like a literal shadows it, and an unknown name such as foo
		/// yields the string foo.
		/// </summary>
		private FNObject GetFNObjectFromData(string data)
		{
			while (data.Length > 0 && data[0] == ' ')
				data = data.Substring(1, data.Length - 1);

			if (data.Length == 0)
				return null;

			// A leading # is dropped before lookup; ASSIGN_VARIABLE reads the same marker on the
			// right child to wrap the value in an array.
			if (data[0] == '#')
			{
				data = data.Substring(1, data.Length - 1);
			}

			FNObject obj = FindVariable(data);
			if (obj != null)
				return obj;

			// Two or more parts make an array whose elements are parsed recursively. For example,
			// 1, 'a', x gives int 1, string a, and the variable x's own object rather than a copy.
			string[] subItems = FNUtils.SplitDataByComma(data);
			if (subItems.Length >= 2)
			{
				obj = new FNObject();
				obj.MakeArray(subItems.Length);
				for (int i = 0; i < subItems.Length; ++i)
				{
					obj.SetArrayValue(i, GetFNObjectFromData(subItems[i]));
				}
			}

			if (obj == null)
			{
				if (data.CompareTo("true") == 0)
					obj = new FNObject(true);
				else if (data.CompareTo("false") == 0)
					obj = new FNObject(false);
			}

			// '' gives the empty string.
			if (obj == null && data.Length >= 2 && data[0] == '\'' && data[data.Length - 1] == '\'')
			{
				string s = data.Substring(1, data.Length - 2);
				obj = new FNObject(s);
			}

			if (obj == null)
			{
				int intValue;
				// int is tried before float, so 3 stays INTEGER while 3.5 falls through to float.
				bool isInt = int.TryParse(data, out intValue);
				if (isInt)
					obj = new FNObject(intValue);
			}

			if (obj == null)
			{
				float floatValue;
				bool isFloat = float.TryParse(data, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out floatValue);
				if (isFloat)
					obj = new FNObject(floatValue);
			}

			if (obj == null)
				obj = new FNObject(data);

			return obj;
		}

		/// <summary>
		/// Evaluates both children before the node itself and stores each node's value in m_result
		/// for its parent. Returns false when a script call anywhere in the tree paused, which
		/// makes Run stop on this line. Because both operands are always evaluated first,
		/// &amp;&amp; and || do not short-circuit.
		/// </summary>
		private bool RunTree(FNExecTree tree)
		{
			if (tree != null)
			{
				bool leftFinished = RunTree( tree.m_left );
				bool rightFinished = RunTree( tree.m_right );

				switch (tree.m_operation)
				{
					case FNExecTree.Operation.CALL_FUNCTION:
						{
							FNObject param = null;
							// The argument is the right child's value, otherwise the left child's,
							// and null when the call has neither.
							if (tree.m_right != null)
							{
								param = tree.m_right.m_result;
							}
							else if (tree.m_left != null)
							{
								param = tree.m_left.m_result;
							}

							// if, while and function are evaluated like calls but only convert
							// their argument; Run reads the result as the condition or the name.
							if (tree.m_opData.CompareTo("if") == 0)
							{
								tree.m_result = new FNObject(param.GetBool());
							}
							else if (tree.m_opData.CompareTo("while") == 0)
							{
								tree.m_result = new FNObject(param.GetBool());
							}
							else if (tree.m_opData.CompareTo("function") == 0)
							{
								tree.m_result = new FNObject(param.GetString());
							}
							else if (tree.m_opData.CompareTo("return") == 0)
							{
								// return passes the object through uncopied; Run makes the copy.
								tree.m_result = param;
							}
							else
							{
								// Looks the name up as a function first. Otherwise it tries a
								// variable whose string value names a function, so a function can
								// be called through a variable.
								FNFunction function = m_parser.GetGlobalFunction(tree.m_opData);
								if (function == null)
								{
									FNObject functionName = FindVariable(tree.m_opData);
									if (functionName != null)
										function = m_parser.GetGlobalFunction(functionName.GetString());
								}
									
								if (function == null)
								{
									throw new System.InvalidOperationException("Couldn't find function " + tree.m_opData + "\n"
										+ "Line data: " + m_parser.GetLineData(m_currentLine));
								}
								if (function.IsScriptFunction())
								{
									// Each script call gets its own executor, so its locals are
									// separate; the single argument is copied and exposed as the
									// local named "arg". A call that paused is resumed instead.
									FNExecutor executor = new FNExecutor(m_parser);
									List<FNObject> variables = new List<FNObject>();
									if (param != null)
									{
										FNObject argument = new FNObject(param);
										argument.m_name = "arg";
										variables.Add(argument);
									}
									// If this executor paused inside a call to the same function,
									// that child is resumed instead, and the new executor and its
									// argument are dropped.
									if (m_callee != null && m_callee.m_function == function)
									{
										executor = m_callee;
										m_callee = null;
										executor.Resume();
									}
									else
										executor.RunFunction(function, variables);
									tree.m_result = executor.m_result;
									// A child that yielded is kept as m_callee, and false
									// propagates up to Run, so this executor pauses on the same
									// line.
									if (!executor.HasFinished())
									{
										m_callee = executor;
										return false;
									}
								}
								else
								{
									// Native functions receive the argument object itself, not a
									// copy, plus this executor for variable lookups.
									tree.m_result = function.Call(this, param);
								}
							}
						}
						break;

					case FNExecTree.Operation.MAKE_VARIABLE:
						{
							string varName = tree.m_opData;
							if (varName.Length > 0)
							{
								// @name declares a global named without the @; any other name
								// declares a local. Each declaration appends a new empty object
								// even if the name already exists, and lookups return the first
								// match.
								if (varName[0] == '@')
								{
									m_parser.AddGlobalVariable(varName.Substring(1, varName.Length - 1));
								}
								else
								{
									AddLocalVariable(varName);
								}
							}
						}
						break;

					case FNExecTree.Operation.ASSIGN_VARIABLE:
						{
							string varName = tree.m_opData;
							// The target must already be declared. FindVariable resolves indexes,
							// so a[1] = ... assigns into that element's object.
							FNObject varRef = FindVariable(varName);							
							if (tree.m_right != null)
							{
								// A #value wraps the value as a one-element array holding that
								// same object. Otherwise the value is deep-copied into the
								// variable, which keeps its name because CopyObject leaves m_name
								// alone.
								if (tree.m_right.m_opData.Length > 0 && tree.m_right.m_opData[0] == '#')
								{									
									varRef.MakeArray(1);
									varRef.SetArrayValue(0, tree.m_right.m_result);
								}
								else
								{
									varRef.CopyObject(tree.m_right.m_result);
								}									
							}
							else if (tree.m_left != null)
							{
								varRef.CopyObject(tree.m_left.m_result);
							}

							// The assignment's own value is the variable, so it can feed a larger
							// expression.
							tree.m_result = varRef;
						}
						break;

					case FNExecTree.Operation.COMPARISON:
						{
							string opData = tree.m_opData;
							FNObject leftValue = tree.m_left.m_result;
							FNObject rightValue = tree.m_right.m_result;						
							// If an operand is missing, m_result is left unset; an unrecognised
							// operator gives false.
							if (leftValue != null && rightValue != null)
							{
								bool cmpResult = false;
								if (opData.CompareTo(">") == 0)
								{
									cmpResult = leftValue > rightValue;
								}
								else if (opData.CompareTo("<") == 0)
								{
									cmpResult = leftValue < rightValue;
								}
								else if (opData.CompareTo(">=") == 0)
								{
									cmpResult = leftValue >= rightValue;
								}
								else if (opData.CompareTo("<=") == 0)
								{
									cmpResult = leftValue <= rightValue;
								}
								else if (opData.CompareTo("==") == 0)
								{
									cmpResult = FNObject.CheckEqual(leftValue, rightValue);
								}
								else if (opData.CompareTo("!=") == 0)
								{
									cmpResult = !FNObject.CheckEqual(leftValue, rightValue);
								}
								
								tree.m_result = new FNObject(cmpResult);
							}
						}
						break;

					case FNExecTree.Operation.ARITHMETIC:
						{
							string opData = tree.m_opData;
							FNObject leftValue = tree.m_left.m_result;
							FNObject rightValue = tree.m_right.m_result;
							// The operators return null for type pairs they don't handle, for
							// example strings with -.
							if (leftValue != null && rightValue != null)
							{
								FNObject arithmeticResult = null;
								if (opData.CompareTo("+") == 0)
								{
									arithmeticResult = leftValue + rightValue;
								}
								else if (opData.CompareTo("-") == 0)
								{
									arithmeticResult = leftValue - rightValue;
								}
								else if (opData.CompareTo("*") == 0)
								{
									arithmeticResult = leftValue * rightValue;
								}
								else if (opData.CompareTo("/") == 0)
								{
									arithmeticResult = leftValue / rightValue;
								}
								else if (opData.CompareTo("%") == 0)
								{
									arithmeticResult = leftValue % rightValue;
								}
								
								tree.m_result = arithmeticResult;
							}
						}
						break;

					case FNExecTree.Operation.LOGICAL:
						{
							string opData = tree.m_opData;
							FNObject leftValue = tree.m_left.m_result;
							FNObject rightValue = tree.m_right.m_result;
							
							if (leftValue != null && rightValue != null)
							{
								bool logicResult = false;
								if (opData.CompareTo("&&") == 0)
								{
									logicResult = leftValue.GetBool() && rightValue.GetBool();
								}
								else if (opData.CompareTo("||") == 0)
								{
									logicResult = leftValue.GetBool() || rightValue.GetBool();
								}
								
								tree.m_result = new FNObject(logicResult);
							}
						}
						break;
						
					case FNExecTree.Operation.NONE:
						{
							// Leaves take their value from their raw text.
							tree.m_result = GetFNObjectFromData(tree.m_data);
						}
						break;
				}

				tree.m_complete = true;
				return leftFinished && rightFinished;
			}

			return true;
		}
		
		/// <summary>
		/// The new object has type NONE and no data, so IsNull is true until something is assigned.
		/// </summary>
		private void AddLocalVariable(string name)
		{
			FNObject obj = new FNObject();
			obj.m_name = name;
			m_variables.Add(obj);
		}
		
		private FNObject GetLocalVariable(string name)
		{
			FNObject variable = null;
			foreach (FNObject item in m_variables)
			{
				if (item.m_name.CompareTo(name) == 0)
				{
					variable = item;
					break;
				}
			}
			return variable;
		}

		/// <summary>
		/// Splits a name like a[0][1] into a and [0][1], but only when the name ends in ]. It looks
		/// a up locally, then globally, and applies each index in turn while the value is an array.
		/// Indexes must be integer literals, since int.Parse throws on anything else. Returns null
		/// when the base name is unknown.
		/// </summary>
		public FNObject FindVariable(string name)
		{
			FNObject obj = null;
			string variableName = null;
			int indexStart = -1;
			string indexData = string.Empty;

			for( int i = 0; i < name.Length; ++i )
			{
				if( name[i] == '[' && name[name.Length - 1] == ']' )
				{
					indexStart = i;
					break;
				}
			}
			if( indexStart == -1 )
			{
				variableName = name;
			}
			else
			{
				variableName = name.Substring( 0, indexStart );
				indexData = name.Substring( indexStart, name.Length - variableName.Length );//[0][1]
			}

			obj = GetLocalVariable( variableName );
			if( obj == null )
			{
				obj = m_parser.GetGlobalVariable( variableName );
			}
			while( obj != null && obj.IsArray() && indexData.Length > 0 )
			{
				int index = -1;
				StringBuilder indexText = new StringBuilder();
				for( int i = 0; i < indexData.Length; ++i )
				{
					indexText.Append( indexData[i] );
					if( indexData[i] == ']' )
					{
						break;
					}
				}
				// Worked example: from [0][1], take [0] and leave [1]; strip the brackets to get
				// 0, parse it, and step into element 0.
				indexData = indexData.Substring( indexText.ToString().Length, indexData.Length - indexText.ToString().Length );
				indexText.Remove( indexText.Length - 1, 1 );
				indexText.Remove( 0, 1 );
				index = int.Parse( indexText.ToString() );
				obj = obj.GetArrayValue( index );
			}
			return obj;
		}
	}
}
