/*
 * Wraps a Scintilla control set up for XML editing with space indentation and folding, and hosts
 * it in a WindowsFormsHost so WPF layouts can show it. Changes to its modified flag become
 * CodeChanged events, and the Ctrl+S and F5 keys become UserSaved and UserRun events.
 */
using ScintillaNET;
using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace SimpleModder
{
	public class CodeEditor : Scintilla
	{
		private bool _ignoreScintillaChanges;

		public CodeEditor()
		{
			base.Indentation.UseTabs = false;
			base.Indentation.TabWidth = 3;
			base.Margins.Margin1.Width = 16;
			base.Margins.Margin2.Width = 12;
			base.Folding.IsEnabled = true;
			base.Folding.UseCompactFolding = true;
			base.Lexing.Lexer = Lexer.Xml;
			base.Lexing.LexerName = "xml";
			base.ConfigurationManager.Language = "xml";
			this.HostControl = new WindowsFormsHost();
			// Callers add HostControl, not the editor itself, to a WPF panel.
			this.HostControl.Child = this;
			base.ModifiedChanged += new EventHandler(this.CodeEditor_ModifiedChanged);
		}

		public event EventHandler CodeChanged;

		public event EventHandler UserRun;

		public event EventHandler UserSaved;

		public WindowsFormsHost HostControl
		{
			get;
			private set;
		}

		public void ResetModifiedFlag()
		{
			base.Modified = false;
		}

		public void SetText(string text, string fileExtension, bool readOnly)
		{
			// While this is set, ModifiedChanged raises no CodeChanged, so loading a file does not
			// look like a user edit.
			this._ignoreScintillaChanges = true;
			base.IsReadOnly = false;
			if (readOnly)
			{
				this.BackColor = System.Drawing.Color.LightGray;
			}
			else
			{
				this.BackColor = System.Drawing.Color.White;
			}
			base.Lexing.Lexer = Lexer.Xml;
			base.Lexing.LexerName = "xml";
			base.ConfigurationManager.Language = "xml";
			this.Text = text;
			// Clears the undo history so Undo cannot bring back the previous file's text.
			base.UndoRedo.EmptyUndoBuffer();
			base.IsReadOnly = readOnly;
			base.Modified = false;
			this._ignoreScintillaChanges = false;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Ctrl+S is always reported as handled, even with no UserSaved subscriber. F5 raises
			// UserRun and still goes on to the base handling.
			if (keyData == (Keys.S | Keys.Control))
			{
				if (this.UserSaved != null)
				{
					this.UserSaved(this, new EventArgs());
				}
				return true;
			}
			if (keyData == Keys.F5 && this.UserRun != null)
			{
				this.UserRun(this, new EventArgs());
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		private void CodeEditor_ModifiedChanged(object sender, EventArgs e)
		{
			if (!this._ignoreScintillaChanges && this.CodeChanged != null)
			{
				this.CodeChanged(this, new EventArgs());
			}
		}
	}
}
