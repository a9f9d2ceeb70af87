// Stand-in for the ScintillaNET editor control, which NuGet does not serve: a multi-line
// Windows Forms text box that edits real text, with only the members that CodeEditor calls.
// A text box has no lexer, margins or folding, so those settings are only kept as values.
using System.Windows.Forms;

namespace ScintillaNET
{
	public enum Lexer
	{
		Xml
	}

	public class Scintilla : TextBox
	{
		public Scintilla()
		{
			this.Multiline = true;
			this.AcceptsTab = true;
			this.WordWrap = false;
			this.ScrollBars = ScrollBars.Both;
			this.Indentation = new Indentation();
			this.Margins = new MarginCollection();
			this.Folding = new Folding();
			this.Lexing = new Lexing();
			this.ConfigurationManager = new ConfigurationManager();
			this.UndoRedo = new UndoRedo(this);
		}

		public ConfigurationManager ConfigurationManager { get; private set; }

		public Folding Folding { get; private set; }

		public Indentation Indentation { get; private set; }

		public bool IsReadOnly
		{
			get { return this.ReadOnly; }
			set { this.ReadOnly = value; }
		}

		public Lexing Lexing { get; private set; }

		public MarginCollection Margins { get; private set; }

		public UndoRedo UndoRedo { get; private set; }
	}

	public class ConfigurationManager
	{
		public string Language { get; set; }
	}

	public class Folding
	{
		public bool IsEnabled { get; set; }

		public bool UseCompactFolding { get; set; }
	}

	public class Indentation
	{
		public int TabWidth { get; set; }

		public bool UseTabs { get; set; }
	}

	public class Lexing
	{
		public Lexer Lexer { get; set; }

		public string LexerName { get; set; }
	}

	public class Margin
	{
		public int Width { get; set; }
	}

	public class MarginCollection
	{
		public MarginCollection()
		{
			this.Margin1 = new Margin();
			this.Margin2 = new Margin();
		}

		public Margin Margin1 { get; private set; }

		public Margin Margin2 { get; private set; }
	}

	public class UndoRedo
	{
		private TextBoxBase _textBox;

		public UndoRedo(TextBoxBase textBox)
		{
			this._textBox = textBox;
		}

		public void EmptyUndoBuffer()
		{
			this._textBox.ClearUndo();
		}
	}
}
