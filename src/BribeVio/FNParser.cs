/*
 * Holds the loaded script text split into lines, plus the global variable and function tables that
 * every executor sharing this parser reads and extends. Built-in native functions are registered
 * by the constructor and by ReInit; script functions and @ globals are appended as executors reach
 * them.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

namespace BribeVio
{
	/// <summary>
	/// 脚本解析器，用于加载以及解析脚本
	/// </summary>
	public class FNParser
	{
		// 脚本文件数据
		private string[] m_lines;
		// 全局变量
		public List<FNObject> m_globalVariables = new List<FNObject>();
		// 全局方法
		public List<FNFunction> m_globalFunctions = new List<FNFunction>();

		public FNParser()
		{
			ReInit();
		}
		
		public void ReInit()
		{
			m_globalVariables.Clear();			
			m_globalFunctions.Clear();
			//Built-in functions
			m_globalFunctions.Add(new FNFunction("MakeArray", FNUtils.MakeArray));
			m_globalFunctions.Add(new FNFunction("SetArray", FNUtils.SetArray));
			m_globalFunctions.Add(new FNFunction("ArraySize", FNUtils.ArraySize));
			m_globalFunctions.Add(new FNFunction("print", FNUtils.Print));
			m_globalFunctions.Add(new FNFunction("GetTime", FNUtils.GetTime));
			m_globalFunctions.Add(new FNFunction("ToString", FNUtils.ToString));
			m_globalFunctions.Add(new FNFunction("FindObject", FNUtils.FindObject));
			m_globalFunctions.Add(new FNFunction("IsObject", FNUtils.IsObject));
			m_globalFunctions.Add(new FNFunction("IsNull", FNUtils.IsNull));
			m_globalFunctions.Add(new FNFunction("GetCurrentLine", FNUtils.GetCurrentLine));
			m_globalFunctions.Add(new FNFunction("GetCurrentFunction", FNUtils.GetCurrentFunction));
		}

		public void Load(string input)
		{
			char[] splitChar = new char[1]{ '\n' };
			// Splits on newline only; a trailing carriage return stays in the line until
			// GetCleanLineData strips it.
			m_lines = input.Split(splitChar);
		}

		public int GetLinesCount()
		{
			return m_lines.Length;
		}
		
		/// <summary>
		/// Bounds-checked because error messages may ask for a line past the end, such as endLine +
		/// 1.
		/// </summary>
		public string GetLineData(int line)
		{
			if (line < 0 || line >= m_lines.Length)
			{
				return string.Empty;
			}
			
			return m_lines[line];
		}

		/// <summary>
		/// Drops tabs, CR and LF and collapses runs of spaces to one, inside quotes too, so x = 'a
		/// b' becomes x = 'a b'. A single leading space survives.
		/// </summary>
		public string GetCleanLineData(int line)
		{
			string data = m_lines[line];
			StringBuilder strBuilder = new StringBuilder();
			for (int i = 0; i < data.Length; ++i)
			{
				if (data[i] == '\t' || data[i] == '\n' || data[i] == '\r')
					continue;

				if (data[i] == ' ')
				{
					if (strBuilder.Length > 0)
					{
						if (strBuilder[strBuilder.Length - 1] == ' ')
							continue;
					}
				}
				strBuilder.Append(data[i]);
			}
			return strBuilder.ToString();
		}

		public FNObject GetGlobalVariable(string name)
		{
			foreach (FNObject obj in m_globalVariables)
			{
				if (obj.m_name.CompareTo(name) == 0)
				{
					return obj;
				}
			}			
			return null;
		}
		
		public void AddGlobalVariable(string name)
		{
			FNObject obj = new FNObject();
			obj.m_name = name;
			m_globalVariables.Add(obj);
		}
		
		public FNFunction GetGlobalFunction(string name)
		{
			foreach (FNFunction function in m_globalFunctions)
			{
				if (function.m_name.CompareTo(name) == 0)
				{
					return function;
				}
			}			
			return null;
		}
		
		public void AddGlobalFunction(string name, int startLine, int endLine)
		{
			FNFunction function = new FNFunction();
			function.m_name = name;
			function.m_startLine = startLine;
			function.m_endLine = endLine;
			m_globalFunctions.Add(function);
		}
	}
}
