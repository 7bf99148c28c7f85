// Test helper: the lines printed while a test runs (Debug.Log, and what the stand-ins print: Application.OpenURL, the Play Games screens).
using System;
using System.IO;
using System.Linq;

namespace Aldetor.Tests
{
	public sealed class Output : IDisposable
	{
		/// <summary>
		/// Kept so that Dispose can restore console output.
		/// </summary>
		readonly TextWriter original = Console.Out;
		readonly StringWriter lines = new StringWriter();
		readonly TextWriter writer;

		public Output()
		{
			// Game code may write from other threads. The synchronized wrapper locks on itself, so
			// lock (writer) in Has keeps writes out while the text is read.
			writer = TextWriter.Synchronized(lines);
			Console.SetOut(writer);
		}

		/// <summary>Whether a whole line _line was printed.</summary>
		public bool Has(string _line)
		{
			// Only whole lines match; a trailing \r from CRLF endings is dropped first.
			lock (writer) return lines.ToString().Split('\n').Any(l => l.TrimEnd('\r') == _line);
		}

		public void Dispose() => Console.SetOut(original);
	}
}
