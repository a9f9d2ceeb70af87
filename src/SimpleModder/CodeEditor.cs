using ScintillaNET;
using System;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace SimpleModder
{
	public class CodeEditor : Scintilla
	{
		private bool _ignoreScintillaChanges;

		private EventHandler _CodeChanged;

		private EventHandler _UserRun;

		private EventHandler _UserSaved;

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
			this.HostControl.Child = this;
			base.ModifiedChanged += new EventHandler(this.CodeEditor_ModifiedChanged);
		}

		public event EventHandler CodeChanged
		{
			add
			{
				EventHandler cc = this._CodeChanged;
				EventHandler v;
				do
				{
					v = cc;
					EventHandler value2 = (EventHandler)Delegate.Combine(v, value);
					cc = Interlocked.CompareExchange<EventHandler>(ref this._CodeChanged, value2, v);
				}
				while ((object)cc != v);
			}
			remove
			{
				EventHandler cc = this._CodeChanged;
				EventHandler v;
				do
				{
					v = cc;
					EventHandler value2 = (EventHandler)Delegate.Remove(v, value);
					cc = Interlocked.CompareExchange<EventHandler>(ref this._CodeChanged, value2, v);
				}
				while ((object)cc != v);
			}
		}

		public event EventHandler UserRun
		{
			add
			{
				EventHandler ur = this._UserRun;
				EventHandler v;
				do
				{
					v = ur;
					EventHandler value2 = (EventHandler)Delegate.Combine(v, value);
					ur = Interlocked.CompareExchange<EventHandler>(ref this._UserRun, value2, v);
				}
				while ((object)ur != v);
			}
			remove
			{
				EventHandler ur = this._UserRun;
				EventHandler v;
				do
				{
					v = ur;
					EventHandler value2 = (EventHandler)Delegate.Remove(v, value);
					ur = Interlocked.CompareExchange<EventHandler>(ref this._UserRun, value2, v);
				}
				while ((object)ur != v);
			}
		}

		public event EventHandler UserSaved
		{
			add
			{
				EventHandler us = this._UserSaved;
				EventHandler v;
				do
				{
					v = us;
					EventHandler value2 = (EventHandler)Delegate.Combine(v, value);
					us = Interlocked.CompareExchange<EventHandler>(ref this._UserSaved, value2, v);
				}
				while ((object)us != v);
			}
			remove
			{
				EventHandler us = this._UserSaved;
				EventHandler v;
				do
				{
					v = us;
					EventHandler value2 = (EventHandler)Delegate.Remove(v, value);
					us = Interlocked.CompareExchange<EventHandler>(ref this._UserSaved, value2, v);
				}
				while ((object)us != v);
			}
		}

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
			base.UndoRedo.EmptyUndoBuffer();
			base.IsReadOnly = readOnly;
			base.Modified = false;
			this._ignoreScintillaChanges = false;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == (Keys.S | Keys.Control))
			{
				if (this._UserSaved != null)
				{
					this._UserSaved(this, new EventArgs());
				}
				return true;
			}
			if (keyData == Keys.F5 && this._UserRun != null)
			{
				this._UserRun(this, new EventArgs());
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		private void CodeEditor_ModifiedChanged(object sender, EventArgs e)
		{
			if (!this._ignoreScintillaChanges && this._CodeChanged != null)
			{
				this._CodeChanged(this, new EventArgs());
			}
		}
	}
}
