/*
 * Checks two tools. LogLog collects Debug.Log output and writes it to a TextMesh through its
 * Print, Clean and Stop buttons, and StringCypher encrypts with a pass phrase and must decrypt
 * only with the same one.
 */
using UnityEngine;
using Xunit;

public class ToolsTests : GameTest
{
	[Fact]
	public void LogViewerPrintsCleansAndStops()
	{
		GameObject parent = null, output = null;
		Host.Build(() =>
		{
			parent = Make("LogLog");
			output = Make("Output", parent);
			Add<TextMesh>(output);
			parent.AddComponent<LogLog>().textOutput = output;
			// The three buttons differ only in their object names and all point at the same LogLog
			// parent through LogLogParent.
			foreach (var name in new[] { "Print", "Clean", "Stop" })
				Add<LogLogButton>(Make(name, parent)).LogLogParent = parent;
		});
		Host.RunFrames(1);
		Debug.Log("first line");
		Debug.Log("second line");
		Host.Click(parent.transform.FindChild("Print").gameObject);
		// Each captured line is printed with a trailing newline.
		Assert.Equal("first line\nsecond line\n", Text(output));

		Host.Click(parent.transform.FindChild("Clean").gameObject);
		Host.Click(parent.transform.FindChild("Stop").gameObject);
		// After Clean and Stop the buffer is empty and nothing new is collected, so Print writes
		// an empty string.
		Debug.Log("not captured");
		Host.Click(parent.transform.FindChild("Print").gameObject);
		Assert.Equal("", Text(output));
	}

	[Fact]
	public void StringCypherRoundTripsOnlyWithTheRightKey()
	{
		string secret = StringCypher.Encrypt("gold=120;crystal=7", "pass-phrase");
		Assert.NotEqual("gold=120;crystal=7", secret);
		Assert.Equal("gold=120;crystal=7", StringCypher.Decrypt(secret, "pass-phrase"));
		string wrong;
		// A wrong key may either throw or produce other text, and the test counts both as a failed
		// decrypt.
		try { wrong = StringCypher.Decrypt(secret, "wrong"); }
		catch (System.Security.Cryptography.CryptographicException) { wrong = null; }
		Assert.NotEqual("gold=120;crystal=7", wrong);
	}
}
