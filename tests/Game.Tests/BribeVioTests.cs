/*
 * Tests pass script lines to Run and then check three places: the values Log recorded, read as
 * type and text by Shown; locals, through FindVariable on the executor Run returns; and globals,
 * through the parser. Yield tests then call RunFunction on a global function, with arguments made
 * by Named, and Resume that same executor one step at a time. xUnit makes a new instance for each
 * test, so the parser and the log start empty every time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BribeVio;
using Xunit;

// The level-script language's rules: BribeVio scripts loaded, given built-ins and run the way ScriptManager does it.
public class BribeVioTests {
	/// <summary>
	/// Shared by Run and the assertions; a test may register extra built-ins on it before calling
	/// Run, as the Triple test does.
	/// </summary>
	readonly FNParser parser = new FNParser();
	/// <summary>
	/// One entry per Log call, in call order.
	/// </summary>
	readonly List<FNObject> logged = new List<FNObject>();

	// Loads the lines, registers the built-in Log (it records its argument) and runs the top level.
	FNExecutor Run(params string[] lines) {
		parser.Load(string.Join("\n", lines));
		parser.m_globalFunctions.Add(new FNFunction("Log", (executor, obj) => {
			logged.Add(new FNObject(obj));
			return null;
		}));
		// A new executor per Run; returning it lets a test read its locals or call RunFunction and
		// Resume on it.
		FNExecutor main = new FNExecutor(parser);
		main.Run();
		return main;
	}

	/// <summary>
	/// Each entry reads as its type name, a space and its text, for example INTEGER 7 or STRING Hi
	/// Bo1.
	/// </summary>
	IEnumerable<string> Shown() {
		return logged.Select(o => o.m_type + " " + o.GetString());
	}

	/// <summary>
	/// The name becomes the variable the called function sees, so Named("scriptId", ...) is read as
	/// scriptId inside Run.
	/// </summary>
	static FNObject Named(string name, FNObject value) {
		value.m_name = name;
		return value;
	}

	[Fact]
	public void ArithmeticKeepsPrecedenceAndBracketsAndTheLeftOperandSetsTheType() {
		Run("Log(1 + 2 * 3)", "Log((1 + 2) * 3)", "Log(7 / 2)", "Log(7 % 3)", "Log(1.5 * 2 + 0.25)", "Log(2 + 1.5)", "Log('Hi ' + 'Bo' + 1)",
			"Log(10 - 4 - 3)", "Log(8 / 4 / 2)", "Log((1 + 2) * (3 + 4))", "Log(5 + -3)");
		// Left to right, 10 - 4 - 3 is 3 and 8 / 4 / 2 is 1; 7 / 2 stays INTEGER 3, and 2 + 1.5 is
		// INTEGER 3 because the integer on the left sets the result type, while 'Hi ' + 'Bo' + 1
		// appends the 1 as text.
		Assert.Equal(new[] { "INTEGER 7", "INTEGER 9", "INTEGER 3", "INTEGER 1", "FLOAT 3.25", "INTEGER 3", "STRING Hi Bo1",
			"INTEGER 3", "INTEGER 1", "INTEGER 21", "INTEGER 2" }, Shown());
	}

	[Fact]
	public void ComparisonsAndLogicGiveTruthValues() {
		Run("Log(2 < 3)", "Log(5 > 5)", "Log(4 <= 4)", "Log(3 >= 4)", "Log(2.5 == 2.5)", "Log('ab' != 'ab')", "Log('a' < 'b')",
			"Log(true && false)", "Log(false || false)", "Log(false && false || true)", "Log(1 == 1 && 2 == 2)", "Log(3 > 2 || 1 > 5)",
			"Log((1 < 2 && 2 < 3) == (1 < 2))");
		// Truth values read as 1 or 0; false && false || true gives 1, which rules out reading it
		// as false && (false || true), and 'a' < 'b' compares strings.
		Assert.Equal(new[] { 1, 0, 1, 0, 1, 0, 1, 0, 0, 1, 1, 1, 1 }, logged.Select(o => o.GetInt()));
		Assert.All(logged, o => Assert.Equal(FNObject.ObjType.LOGIC, o.m_type));
	}

	[Fact]
	public void AssignmentCopiesValuesIntoLocalsAndGlobals() {
		// x, y, z and unset are locals and @g declares the global g, which is then assigned
		// without the @; objective shows that a name starting with object is still an ordinary
		// variable.
		FNExecutor main = Run(
			"object x",
			"object y",
			"object @g",
			"object objective",
			"object z",
			"object unset",
			"x = 5",
			"y = x",
			"x = x + 1",
			"g = y * 10",
			"objective = 3",
			"z = 9",
			"z = unset",
			"Log(undeclared)");
		Assert.Equal(6, main.FindVariable("x").GetInt());
		Assert.Equal(5, main.FindVariable("y").GetInt());
		Assert.Equal(3, main.FindVariable("objective").GetInt());
		Assert.Equal(50, parser.GetGlobalVariable("g").GetInt());
		// An unset value copied over a set one leaves it unset.
		Assert.True(main.FindVariable("z").IsNull());
		// x lives only in the executor, so the parser has no global of that name.
		Assert.Null(parser.GetGlobalVariable("x"));
		// A name that was never declared reads as its own text instead of failing.
		Assert.Equal(new[] { "STRING undeclared" }, Shown());
	}

	[Fact]
	public void IfRunsItsBlockOnlyWhenTrueAndWhileRepeatsUntilFalse() {
		// Trace: the loop runs for n from 1 to 5 and adds each n, 15 in all, plus 100 on the pass
		// where n is 3, so sum ends at 115; n > 10 is false, so the outer if's block, inner while
		// included, never runs and n stays 5.
		FNExecutor main = Run(
			"object n",
			"object sum",
			"n = 0",
			"sum = 0",
			"while(n < 5)",
			"	n = n + 1",
			"	if(n == 3)",
			"		sum = sum + 100",
			"	end",
			"	sum = sum + n",
			"end",
			"if(n > 10)",
			"	while(sum > 0)",
			"		sum = 0",
			"	end",
			"	n = -1",
			"end");
		Assert.Equal(5, main.FindVariable("n").GetInt());
		Assert.Equal(115, main.FindVariable("sum").GetInt());
	}

	[Fact]
	public void ScriptFunctionsTakeArgAndReturnAndBuiltInsAreCalled() {
		// Registered before Run loads the script, and still callable from it.
		parser.m_globalFunctions.Add(new FNFunction("Triple", (executor, obj) => new FNObject(obj.GetInt() * 3)));
		Run(
			"object @g",
			"g = 7",
			"function(Double)",
			"	return(arg * 2)",
			"end",
			"function(Sum)",
			"	object t",
			"	t = arg[0] + arg[1]",
			"	return(t)",
			"end",
			"function(Fact)",
			"	if(arg < 2)",
			"		return(1)",
			"	end",
			"	return(arg * Fact(arg - 1))",
			"end",
			"function(Scope)",
			"	Log(x)",
			"	return(g + arg)",
			"end",
			"object x",
			"object f",
			"x = 5",
			"f = 'Double'",
			"Log(Double(21))",
			"Log(Sum(3, 4))",
			"Log(Fact(5))",
			"Log(Triple(Double(2)))",
			"Log(f(4))",
			"Log(Scope(1))");
		// Sum(3, 4) gets both values through arg[0] and arg[1]; Fact(5) recurses down to 1 for
		// 120; f holds the text 'Double', so f(4) calls Double for 8; Scope logs STRING x because
		// the caller's local x is not visible inside it, while the global g is, giving 7 + 1.
		Assert.Equal(new[] { "INTEGER 42", "INTEGER 7", "INTEGER 120", "INTEGER 12", "INTEGER 8", "STRING x", "INTEGER 8" }, Shown());
	}

	[Fact]
	public void ADecimalLiteralReadsTheSameUnderACommaCulture() {
		CultureInfo before = CultureInfo.CurrentCulture;
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		// CurrentCulture is per thread, and the finally puts it back so later tests on the thread
		// parse with the culture they expect.
		CultureInfo.CurrentCulture = comma;
		try {
			Run("Log(1.5 * 2)");
		} finally {
			CultureInfo.CurrentCulture = before;
		}
		Assert.Equal(FNObject.ObjType.FLOAT, logged[0].m_type);
		// 1.5 must read as one and a half whatever the culture's decimal separator, so 1.5 * 2 is
		// FLOAT 3.
		Assert.Equal(3f, logged[0].GetFloat());
	}

	[Fact]
	public void ArraysAreMadeSetIndexedAndSized() {
		// b = a leaves b[0] at 5 after a[0] becomes 6, so assigning an array does not share it;
		// lit = 1, 2, 3 builds an array from the list; m[1][2] + lit[0] is 3 + 1 = 4, and
		// ArraySize of a string gives its length, 5.
		FNExecutor main = Run(
			"object a",
			"object b",
			"object lit",
			"object m",
			"a = MakeArray(3)",
			"SetArray(a, 0, 5)",
			"SetArray(a, 2, 'z')",
			"b = a",
			"SetArray(a, 0, 6)",
			"lit = 1, 2, 3",
			"m = MakeArray(2)",
			"SetArray(m, 1, lit)",
			"Log(ArraySize(a))",
			"Log(IsNull(a[1]))",
			"Log(m[1][2] + lit[0])",
			"Log(ArraySize('abcde'))");
		// FindVariable takes an indexed name such as a[0].
		Assert.Equal(6, main.FindVariable("a[0]").GetInt());
		Assert.Equal(5, main.FindVariable("b[0]").GetInt());
		Assert.Equal("z", main.FindVariable("a[2]").GetString());
		// a[1] was never set, so IsNull gives LOGIC 1.
		Assert.Equal(new[] { "INTEGER 3", "LOGIC 1", "INTEGER 4", "INTEGER 5" }, Shown());
	}

	[Fact]
	public void LevelScriptYieldsResumesAfterTheYieldAndHearsEvents() {
		// A line starting with a backslash is a comment, so the backslashed Destroy = true inside
		// Run does nothing and Destroy stays false after the first Resume.
		FNExecutor main = Run(
			"\\Run GalraTix Script",
			"object @Destroy",
			"object @step",
			"Destroy = false",
			"step = 0",
			"function(Run)",
			"	step = scriptId + 1",
			"	yield",
			"	\\Destroy = true",
			"	step = step + 1",
			"	yield",
			"	Destroy = true",
			"end",
			"function(OnEvent)",
			"	if(eventName == 'WaveComplete')",
			"		step = step + nParam1 * 100",
			"	end",
			"end");
		// Trace: with scriptId 1, Run sets step to 2 and stops at its first yield; Resume adds 1
		// to make 3; the event on a second executor adds nParam1 * 100 = 200 to make 203; the last
		// Resume only sets Destroy and ends the run.
		main.RunFunction(parser.GetGlobalFunction("Run"), new List<FNObject> { Named("scriptId", new FNObject(1)) });
		Assert.Equal(2, parser.GetGlobalVariable("step").GetInt());
		Assert.True(main.IsRunning());
		Assert.False(main.HasFinished());
		main.Resume();
		Assert.Equal(3, parser.GetGlobalVariable("step").GetInt());
		Assert.False(parser.GetGlobalVariable("Destroy").GetBool());
		// A separate executor runs the handler while main stays paused, and the two share globals
		// through the parser.
		new FNExecutor(parser).RunFunction(parser.GetGlobalFunction("OnEvent"), new List<FNObject> {
			Named("eventName", new FNObject("WaveComplete")),
			Named("nParam1", new FNObject(2))
		});
		Assert.Equal(203, parser.GetGlobalVariable("step").GetInt());
		main.Resume();
		Assert.True(main.HasFinished());
		Assert.True(parser.GetGlobalVariable("Destroy").GetBool());
		Assert.Equal(203, parser.GetGlobalVariable("step").GetInt());
	}

	[Fact]
	public void AYieldInALoopStopsTheRunOnEveryPass() {
		FNExecutor main = Run(
			"object @n",
			"n = 0",
			"function(Run)",
			"	while(n < 5)",
			"		n = n + 1",
			"		yield",
			"	end",
			"end");
		// Each yield inside the while ends one pass, so n counts the calls: 1 after RunFunction, 3
		// after two Resumes, and the loop is still unfinished.
		main.RunFunction(parser.GetGlobalFunction("Run"), new List<FNObject>());
		Assert.Equal(1, parser.GetGlobalVariable("n").GetInt());
		main.Resume();
		Assert.Equal(2, parser.GetGlobalVariable("n").GetInt());
		main.Resume();
		Assert.Equal(3, parser.GetGlobalVariable("n").GetInt());
		Assert.False(main.HasFinished());
	}

	[Fact]
	public void AScriptCallThatYieldsGoesOnAfterItsYieldWhenResumed() {
		FNExecutor main = Run(
			"object @step",
			"step = 0",
			"function(Intro)",
			"	step = step + 1",
			"	yield",
			"	step = step + 10",
			"end",
			"function(Run)",
			"	Intro()",
			"	step = step + 100",
			"end");
		// The yield inside Intro pauses Run too; Resume finishes Intro (+10) and then the rest of
		// Run (+100), so step goes from 1 to 111.
		main.RunFunction(parser.GetGlobalFunction("Run"), new List<FNObject>());
		Assert.Equal(1, parser.GetGlobalVariable("step").GetInt());
		Assert.False(main.HasFinished());
		main.Resume();
		Assert.Equal(111, parser.GetGlobalVariable("step").GetInt());
		Assert.True(main.HasFinished());
	}

	[Fact]
	public void ErrorsNameTheLineAndFunctionsExistOnlyAfterTheirDefinition() {
		InvalidOperationException early = Assert.Throws<InvalidOperationException>(() => Run("Later(1)", "function(Later)", "end"));
		Assert.StartsWith("Error on line 0", early.Message);
		Assert.Contains("Couldn't find function Later", early.Message);
		InvalidOperationException undeclared = Assert.Throws<InvalidOperationException>(() => Run("object x", "y = 1"));
		Assert.StartsWith("Error on line 1", undeclared.Message);
		Assert.Contains("Line data: y = 1", undeclared.Message);
	}
}
