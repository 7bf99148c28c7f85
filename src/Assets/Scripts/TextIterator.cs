/*
 * Reveals a tagged string one step at a time. Each next call appends either one plain character or
 * one whole tag to a buffer. Current returns that buffer followed by closing tags for every tag
 * still open, so partly revealed text keeps balanced markup.
 */
using System.Text;
using System.Collections.Generic;
using UnityEngine;

namespace aldetor {
	public class TextIterator {
		private string text;

		private StringBuilder current = new StringBuilder();

		/// <summary>
		/// Names of opened tags, innermost last. A closing tag pops the last entry whatever its
		/// name.
		/// </summary>
		private List<string> commandStack = new List<string>();

		private int idx;

		private bool endReached;

		public TextIterator(string _text) {
			this.text = _text;
			this.idx = 0;
			this.endReached = false;
		}

		public string Current {
			get {
				StringBuilder strb = new StringBuilder();
				// Walks the stack backwards so the innermost open tag is closed first: opening b
				// and then color yields </color></b>.
				for (int i = commandStack.Count-1; i >= 0; i--) {
					strb.Append("</");
					strb.Append(commandStack[i]);
					strb.Append(">");
				}
				return current.ToString() + strb.ToString();
			}
		}

		public bool EndReached {
			get {
				return endReached;
			}
		}

		public bool next() {
			if (idx < text.Length) {
				string c = text.Substring(idx, 1);
				if (c.Equals("<")) {
					if (text.Substring(idx+1, 1).Equals("/")) {
						int end = text.IndexOf(">", idx);
						c = text.Substring(idx, Mathf.Min(text.Length, end+1)-idx);
						// add the command to the current output
						current.Append(c);
						// set the idx after the command
						idx = end + 1;
						// remove the command from the stack
						commandStack.RemoveAt(commandStack.Count-1);
					}
					else {
						// The tag name ends at the first '=' or '>', so <color=red> pushes color.
						string cmdType = text.Substring(idx+1, text.IndexOfAny(new char[] {'=', '>'}, idx)-idx-1);
						commandStack.Add(cmdType);

						int end = text.IndexOf(">", idx);
						c = text.Substring(idx, end-idx+1);
						// add the command to the current output
						current.Append(c);
						// set the idx after the command
						idx = end + 1;
					}
				}
				else {
					current.Append(c);
					idx ++;
				}
				endReached = false;
				return true;
			}
			// EndReached only turns true on a next call made after the last character was
			// consumed.
			endReached = true;
			return false;
		}
	}
}
