/*
 * Holds one script value as a type tag plus an object array. Scalars sit in slot 0, with booleans
 * stored as int 1 or 0, and arrays hold FNObject elements. Getters convert between int, float and
 * string as needed, and CopyObject makes deep copies. The comparison and arithmetic operators
 * choose their behaviour from the left operand's type, returning false or null for pairs they
 * don't cover. Each object also carries a name, so the same type serves as a variable.
 */
using UnityEngine;

namespace BribeVio
{
	/// <summary>
	/// 脚本解析器中使用的变量对象
	/// </summary>
	public class FNObject
	{
		public enum ObjType
		{
			INTEGER,
			FLOAT,
			STRING,
			ARRAY,
			FUNCTION,
			LOGIC,
			NONE
		};

		public string m_name = string.Empty;
		public ObjType m_type = ObjType.NONE; 
		private object[] m_data;

		#region Constructors
		public FNObject()
		{
		}

		public FNObject(int value)
		{
			Set(value);
		}

		public FNObject(float value)
		{
			Set(value);
		}

		public FNObject(bool value)
		{
			Set(value);
		}

		public FNObject(string value)
		{
			Set(value);
		}

		/// <summary>
		/// Copies the name as well as the value, unlike CopyObject.
		/// </summary>
		public FNObject(FNObject obj)
		{
			m_name = obj.m_name;
			CopyObject(obj);
		}
		#endregion

		#region BaseFunction
		/// <summary>
		/// Deep copy: strings and nested FNObjects are duplicated, while boxed ints and floats are
		/// reused. Booleans are stored as int and copy that way. m_name is not touched.
		/// </summary>
		public void CopyObject(FNObject obj)
		{
			m_type = obj.m_type;
			if (obj.m_data != null)
			{
				int size = obj.m_data.Length;
				m_data = new object[size];
				for (int i = 0; i < size; ++i)
				{
					if (object.ReferenceEquals(obj.m_data[i].GetType(), typeof(int)))
					{
						m_data[i] = obj.m_data[i];
					}
					else if (object.ReferenceEquals(obj.m_data[i].GetType(), typeof(float)))
					{
						m_data[i] = obj.m_data[i];
					}
					else if (object.ReferenceEquals(obj.m_data[i].GetType(), typeof(string)))
					{
						string str = obj.m_data[i].ToString();
						m_data[i] = new string(str.ToCharArray());
					}
					else if (object.ReferenceEquals(obj.m_data[i].GetType(), typeof(FNObject)))
					{
						FNObject item = (FNObject)obj.m_data[i];
						m_data[i] = new FNObject(item);
					}
				}
			}
			else
			{
				m_data = null;
			}
		}

		/// <summary>
		/// Equality and hashing stay by reference; CheckEqual compares values.
		/// </summary>
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Returns the type name, not the value; GetString reads the value.
		/// </summary>
		public override string ToString()
		{
			return base.ToString();
		}
		#endregion

		#region Value operation
		public void Set(int value)
		{
			m_type = ObjType.INTEGER;
			m_data = new object[1];
			m_data[0] = value;
		}

		/// <summary>
		/// Strings are parsed and floats truncated toward zero (2.7 gives 2, -2.7 gives -2). Other
		/// types must hold a boxed int, as LOGIC does.
		/// </summary>
		public int GetInt()
		{
			if (m_type == ObjType.STRING)
			{
				return int.Parse(m_data[0].ToString());
			}
			else if (m_type == ObjType.FLOAT)
			{
				return (int)(float)m_data[0];
			}
			return (int)m_data[0];
		}

		public void Set(float value)
		{
			m_type = ObjType.FLOAT;
			m_data = new object[1];
			m_data[0] = value;
		}

		/// <summary>
		/// String parsing here uses the current culture, unlike the invariant-culture parse of
		/// literals.
		/// </summary>
		public float GetFloat()
		{
			if (m_type == ObjType.STRING)
			{
				return float.Parse(m_data[0].ToString());
			}
			else if (m_type == ObjType.INTEGER)
			{
				return (int)m_data[0];
			}
			return (float)m_data[0];
		}

		public void Set(bool value)
		{
			m_type = ObjType.LOGIC;
			m_data = new object[1];
			m_data[0] = value ? 1 : 0;
		}

		/// <summary>
		/// True only for a positive boxed int: LOGIC 1 or any INTEGER above zero. 0 and negative
		/// values give false.
		/// </summary>
		public bool GetBool()
		{
			return (int)m_data[0] > 0;
		}

		public void Set(string value)
		{
			m_type = ObjType.STRING;
			m_data = new object[1];
			m_data[0] = new string(value.ToCharArray());
		}

		/// <summary>
		/// Objects with no data, such as declared but unassigned variables, read as the text null.
		/// </summary>
		public string GetString()
		{
			if (m_data == null)
			{
				return "null";
			}

			return m_data[0].ToString();
		}
		#endregion

		#region Array function
		/// <summary>
		/// Slots start out null until they are set.
		/// </summary>
		public void MakeArray(int count)
		{
			m_type = ObjType.ARRAY;
			m_data = new object[count];
		}

		public bool IsArray()
		{
			return (m_type == ObjType.ARRAY);
		}

		public void SetArrayValue(int index, int value)
		{
			m_data[index] = new FNObject(value);
		}

		public void SetArrayValue(int index, float value)
		{
			m_data[index] = new FNObject(value);
		}

		public void SetArrayValue(int index, string value)
		{
			m_data[index] = new FNObject(value);
		}

		public void SetArrayValue(int index, FNObject value)
		{
			m_data[index] = value;
		}

		/// <summary>
		/// For strings, the size is the character count.
		/// </summary>
		public int GetArraySize()
		{
			if (m_type == ObjType.STRING)
			{
				return GetString().Length;
			}
			return m_data.Length;
		}

		/// <summary>
		/// Indexing a string gives a one-character string object; for example, index 1 of abc gives
		/// b.
		/// </summary>
		public FNObject GetArrayValue(int index)
		{
			if (m_type == ObjType.STRING)
			{
				return new FNObject(GetString()[index].ToString());
			}
			return this[index];
		}

		public FNObject this[int index]
		{
			get
			{
				return (FNObject)m_data[index];
			}
		}
		#endregion

		/// <summary>
		/// The left operand picks the conversion, so 2 == 2.5 is true (2.5 is truncated to 2) but
		/// 2.5 == 2 is false. Strings are equal when CompareTo gives 0, and a LOGIC left side
		/// compares truthiness. Any other pair is false.
		/// </summary>
		public static bool CheckEqual(FNObject left, FNObject right)
		{
			bool result = false;
			if (left.m_type == ObjType.STRING && right.m_type == ObjType.STRING)
			{
				result = left.GetString().CompareTo(right.GetString()) == 0;
			}
			else if ((left.m_type == ObjType.FLOAT && (right.m_type == ObjType.FLOAT || right.m_type == ObjType.INTEGER)))
			{
				result = left.GetFloat() == right.GetFloat();
			}
			else if (left.m_type == ObjType.INTEGER && (right.m_type == ObjType.FLOAT || right.m_type == ObjType.INTEGER))
			{
				result = left.GetInt() == right.GetInt();
			}
			else if (left.m_type == ObjType.LOGIC)
			{
				result = (left.GetBool() == right.GetBool());
			}
			return result;
		}
		
		public void Clear()
		{
			m_type = ObjType.NONE;
			m_data = null;
		}
		
		/// <summary>
		/// True only for an object that was never set or has been cleared.
		/// </summary>
		public bool IsNull()
		{
			return (m_type == ObjType.NONE && m_data == null);
		}
		
		#region Operators
		/// <summary>
		/// Ordering follows the same rules as CheckEqual but has no LOGIC case, so booleans always
		/// compare false.
		/// </summary>
		public static bool operator > (FNObject left, FNObject right)
		{
			bool result = false;
			if (left.m_type == ObjType.STRING && right.m_type == ObjType.STRING)
			{
				result = left.GetString().CompareTo(right.GetString()) > 0;
			}
			else if ((left.m_type == ObjType.FLOAT && (right.m_type == ObjType.FLOAT || right.m_type == ObjType.INTEGER)))
			{
				result = left.GetFloat() > right.GetFloat();
			}
			else if (left.m_type == ObjType.INTEGER && (right.m_type == ObjType.FLOAT || right.m_type == ObjType.INTEGER))
			{
				result = left.GetInt() > right.GetInt();
			}
			return result;
		}

		public static bool operator >= (FNObject left, FNObject right)
		{
			bool result = false;
			if (left.m_type == ObjType.STRING && right.m_type == ObjType.STRING)
			{
				result = left.GetString().CompareTo(right.GetString()) >= 0;
			}
			else if ((left.m_type == ObjType.FLOAT && (right.m_type == ObjType.FLOAT || right.m_type == ObjType.INTEGER)))
			{
				result = left.GetFloat() >= right.GetFloat();
			}
			else if (left.m_type == ObjType.INTEGER && (right.m_type == ObjType.FLOAT || right.m_type == ObjType.INTEGER))
			{
				result = left.GetInt() >= right.GetInt();
			}
			return result;
		}

		public static bool operator < (FNObject left, FNObject right)
		{
			bool result = false;
			if (left.m_type == ObjType.STRING && right.m_type == ObjType.STRING)
			{
				result = left.GetString().CompareTo(right.GetString()) < 0;
			}
			else if ((left.m_type == ObjType.FLOAT && (right.m_type == ObjType.FLOAT || right.m_type == ObjType.INTEGER)))
			{
				result = left.GetFloat() < right.GetFloat();
			}
			else if (left.m_type == ObjType.INTEGER && (right.m_type == ObjType.FLOAT || right.m_type == ObjType.INTEGER))
			{
				result = left.GetInt() < right.GetInt();
			}
			return result;
		}

		public static bool operator <= (FNObject left, FNObject right)
		{
			bool result = false;
			if (left.m_type == ObjType.STRING && right.m_type == ObjType.STRING)
			{
				result = left.GetString().CompareTo(right.GetString()) <= 0;
			}
			else if ((left.m_type == ObjType.FLOAT && (right.m_type == ObjType.FLOAT || right.m_type == ObjType.INTEGER)))
			{
				result = left.GetFloat() <= right.GetFloat();
			}
			else if (left.m_type == ObjType.INTEGER && (right.m_type == ObjType.FLOAT || right.m_type == ObjType.INTEGER))
			{
				result = left.GetInt() <= right.GetInt();
			}
			return result;
		}

		/// <summary>
		/// + concatenates when the left side is a string ('n' + 3 gives n3). Otherwise the left
		/// type picks float or int math, so 1 + 2.5 gives 3.
		/// </summary>
		public static FNObject operator + (FNObject left, FNObject right)
		{
			FNObject result = null;
			if (left.m_type == ObjType.STRING)
			{
				result = new FNObject(left.GetString() + right.GetString());
			}
			else if (left.m_type == ObjType.FLOAT)
			{
				result = new FNObject(left.GetFloat() + right.GetFloat());
			}
			else if (left.m_type == ObjType.INTEGER)
			{
				result = new FNObject(left.GetInt() + right.GetInt());
			}
			return result;
		}

		public static FNObject operator - (FNObject left, FNObject right)
		{
			FNObject result = null;			
			if (left.m_type == ObjType.FLOAT)
			{
				result = new FNObject(left.GetFloat() - right.GetFloat());
			}
			else if (left.m_type == ObjType.INTEGER)
			{
				result = new FNObject(left.GetInt() - right.GetInt());
			}
			return result;
		}

		public static FNObject operator * (FNObject left, FNObject right)
		{
			FNObject result = null;			
			if (left.m_type == ObjType.FLOAT)
			{
				result = new FNObject(left.GetFloat()*right.GetFloat());
			}
			else if (left.m_type == ObjType.INTEGER)
			{
				result = new FNObject(left.GetInt()*right.GetInt());
			}
			return result;
		}

		/// <summary>
		/// Integer division truncates (7 / 2 gives 3), and an int zero divisor throws
		/// DivideByZeroException; float division follows IEEE rules.
		/// </summary>
		public static FNObject operator / (FNObject left, FNObject right)
		{
			FNObject result = null;			
			if (left.m_type == ObjType.FLOAT)
			{
				result = new FNObject(left.GetFloat()/right.GetFloat());
			}
			else if (left.m_type == ObjType.INTEGER)
			{
				result = new FNObject(left.GetInt()/right.GetInt());
			}
			return result;
		}

		/// <summary>
		/// % is defined only for an int left side; anything else gives null.
		/// </summary>
		public static FNObject operator % (FNObject left, FNObject right)
		{
			FNObject result = null;			
			if (left.m_type == ObjType.INTEGER)
			{
				result = new FNObject(left.GetInt() % right.GetInt());
			}
			return result;
		}
		#endregion
	}
}
