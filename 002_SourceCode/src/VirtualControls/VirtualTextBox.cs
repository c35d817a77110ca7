using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Xceed.SmartUI.Win32;

namespace Xceed.SmartUI.VirtualControls
{
	/// <summary>
	/// State is kept in fields while no real control exists. Properties read from the TextBoxEx
	/// when one is present and from the fields otherwise.
	/// </summary>
	public sealed class VirtualTextBox : VirtualControl
	{
		#region Constructors & Finalizers

		public VirtualTextBox()
		{
		}

		#endregion

		#region Methods

		#region Internal Methods

		internal void SetInternalText(string newText)
		{
			// Writes the field directly rather than through Text, so nothing is written back to
			// the control and no loop starts. TextChanged is raised here for edits made in the
			// control.
			m_text = newText;
			OnTextChanged(EventArgs.Empty);
		}

		#endregion

		#region Protected Methods

		protected override Control CreateControl()
		{
			TextBoxEx result = new TextBoxEx(this);
			result.BorderStyle = BorderStyle.None;
			result.Text = m_text;
			result.ForeColor = m_foreColor;
			result.BackColor = m_backColor;
			result.PasswordChar = m_passwordChar;
			// Restores the selection saved by RemoveControl, so it survives the control being
			// recreated.
			result.Select(m_selectionStart, m_selectionLength);
			result.FontChanged += new EventHandler(this.textBox_FontChanged);

			return result;
		}

		protected override void RemoveControl()
		{
			// Unhooks the handler attached in CreateControl before the control goes away.
			this.Control.FontChanged -= new EventHandler(this.textBox_FontChanged);

			// The selection is read while Control is still set, before the base removal.
			m_selectionStart = ((TextBoxEx)Control).SelectionStart;
			m_selectionLength = ((TextBoxEx)Control).SelectionLength;

			base.RemoveControl ();
		}

		protected override void PaintControl(SmartItemPaint smartItemPaint)
		{
			Color color = m_foreColor;
			string text = m_text;

			if(!this.SmartItem.IsEnabled)
			{
				color = SystemColors.GrayText;
			}

			// The mask has the same length as the text. For example, "abc" with '*' paints "***".
			if(m_passwordChar != (char)0)
				text = new String(m_passwordChar,m_text.Length);

			Misc.DrawTextBox(smartItemPaint.Graphics, this.Bounds, smartItemPaint.SmartItem.Font, color, text);
		}

		#endregion

		#region Private Methods

		private void textBox_FontChanged(object sender, EventArgs e)
		{
			this.SmartItem.CalculateIdealSize();
			// Clearing the cache makes PreferredHeight recompute with the new font on its next
			// read.
			m_height = 0;
		}

		#endregion

		#region Private Methods

		private void OnBackColorChanged(EventArgs e)
		{
			if(BackColorChanged != null)
				BackColorChanged(this, e);
		}

		private void OnForeColorChanged(EventArgs e)
		{
			if(ForeColorChanged != null)
				ForeColorChanged(this, e);
		}
		private void OnPasswordCharChanged(EventArgs e)
		{
			if(PasswordCharChanged != null)
				PasswordCharChanged(this, e);
		}
		private void OnTextChanged(EventArgs e)
		{
			if(TextChanged != null)
				TextChanged(this, e);
		}

		#endregion

		#endregion

		#region Member Variables

		private string m_text = string.Empty;
		private int m_height = 0;

		private Color m_backColor = SystemColors.Window;
		private Color m_foreColor = SystemColors.WindowText;
		private char m_passwordChar = (char) 0;
		private int m_selectionStart = 0;
		private int m_selectionLength = 0;

		#endregion

		#region Properties

		[Browsable(false)]
		public int PreferredHeight
		{
			get
			{
				// Zero means not yet computed. The result is cached only when the item has a
				// parent SmartControl.
				if(m_height == 0)
				{
					SmartControl control = SmartItem.ParentSmartControl;
					if(control == null)
					{
						// Estimate the height using the item's font, system changes will
						// be taken into account because this value isn't stored.
						return SmartControl.CalcTextBoxHeight(SmartItem.Font);
					}

					m_height = control.TextBoxHeight(this.SmartItem.Font);
				}
				return m_height;
			}
		}

		public string SelectedText
		{
			get	
			{
				if(Control == null)
					return( Text.Substring( m_selectionStart, m_selectionLength ));

				return ((TextBoxEx)this.Control).SelectedText;
			}
			set
			{
				if(Control != null)
					((TextBoxEx)this.Control).SelectedText = value;
				else
				{
					// Replaces the selection and leaves the caret at its start. For example,
					// "abcdef" with start 2 and length 3 becomes "abf", then "abXYf" with "XY"
					// inserted.
					string unselected = m_text.Remove( this.m_selectionStart,this.m_selectionLength );
					this.Text = unselected.Insert( this.m_selectionStart, value );
					this.m_selectionLength = 0;
				}
			}
		}

		public int SelectionStart
		{
			get
			{
				if(Control == null)
					return m_selectionStart;

				return ((TextBoxEx)Control).SelectionStart;
			}
			set
			{
				m_selectionStart = value;

				if(Control != null)
					((TextBoxEx)Control).SelectionStart = value;
			}
		}

		public int SelectionLength
		{
			get
			{
				if(Control == null)
					return m_selectionLength;

				return ((TextBoxEx)Control).SelectionLength;
			}
			set
			{
				m_selectionLength = value;

				if(Control != null)
					((TextBoxEx)Control).SelectionLength = value;
			}
		}

		#region BackColor

		/// <summary>
		/// Occurs when the <see cref="BackColor">BackColor</see> property value changes.
		/// </summary>
		/// <seealso cref="BackColor"/>
		[Category("Property Changed"),Description("Raised when the value of the BackColor property is changed.")]
		public event EventHandler BackColorChanged;

		/// <summary>
		/// Gets or sets the background color of the text box.
		/// </summary>
		/// <value>The background color to use for the text box. The default is <see cref="SystemColors.Window"/>.</value>
		/// <remarks>
		/// The background of the text box is determined by the Color property of the BackColor property. If BackColor is black, the background 
		/// of the text box is the color associated with RGB values (0, 0, 0).
		/// </remarks>
		[DefaultValue(typeof(Color), "Window")]
		public Color BackColor
		{
		  get
		  {
			if(Control == null)
				return m_backColor;

			return this.Control.BackColor;
		  }
		  set
		  {
			// Compares against the stored field, so the event and the repaint happen only on a
			// real change.
			if(value != m_backColor)
			{
				m_backColor = value;

				if(Control != null)
					this.Control.BackColor = value;

				OnBackColorChanged(EventArgs.Empty);
				SmartItem.Invalidate();
			}
		  }
		}

		#endregion

		#region PasswordChar

		/// <summary>
		/// Occurs when the <see cref="PasswordChar">PasswordChar</see> property value changes.
		/// </summary>
		/// <seealso cref="PasswordChar"/>
		[Category("Property Changed"),Description("Raised when the value of the PasswordChar property is changed.")]
		public event EventHandler PasswordCharChanged;


		/// <summary>
		/// Gets or sets the character used to mask characters of a password in a single-line <see cref="TextBox"/> control.
		/// </summary>
		/// <value>The character used to mask characters of a password in a single-line TextBox control. The default is the value 0, 
		/// which indicates that no password character is defined.</value>
		[DefaultValue('\0')]
		public char PasswordChar
		{
		  get
		  {
			if(Control == null)
				return m_passwordChar;

			return ((TextBoxEx)this.Control).PasswordChar; 
		  }
		  set
		  {
			if(value != m_passwordChar)
			{
				m_passwordChar = value;

				if(Control != null)
					((TextBoxEx)this.Control).PasswordChar = value; 

				OnPasswordCharChanged(EventArgs.Empty);
				this.SmartItem.Invalidate();
			}
		  }
		}

		#endregion

		#region ForeColor

		/// <summary>
		/// Occurs when the <see cref="ForeColor">ForeColor</see> property value changes.
		/// </summary>
		/// <seealso cref="ForeColor"/>
		[Category("Property Changed"),Description("Raised when the value of the ForeColor property is changed.C")]
		public event EventHandler ForeColorChanged;

		/// <summary>
		/// Gets or sets the foreground color of the text box control.
		/// </summary>
		/// <value>The foreground color of the text box. The default is <see cref="SystemColors.WindowText"/>. </value>
		[DefaultValue(typeof(Color), "WindowText")]
		public Color ForeColor
		{
		  get
		  {
			if(Control == null)
				return m_foreColor;

			return this.Control.ForeColor;
		  }
		  set
		  {
			if(value != m_foreColor)
			{
				m_foreColor = value;

				if(Control != null)
					Control.ForeColor = value;

				OnForeColorChanged(EventArgs.Empty);
				this.SmartItem.Invalidate();
			}
		  }
		}

		#endregion

		#region Text

		/// <summary>
		/// Occurs when the <see cref="Text">Text</see> property value changes.
		/// </summary>
		/// <seealso cref="Text"/>
		[Category("Property Changed"),Description("Raised when the value of the Text property is changed.")]
		public event EventHandler TextChanged;

		/// <summary>
		/// Gets or sets the current text in the text box.
		/// </summary>
		/// <value>The text displayed in the text box. The default is an empty string.</value>
		/// <remarks>
		/// This property can be set to a null reference in the virtual text box class. 
		/// Virtual text boxes handle empty strings and null references in the same manner.
		/// </remarks>
		public string Text
		{
		  get
		  {
			if(Control == null)
				return m_text;

			return this.Control.Text;
		  }
		  set
		  {
			if(value != m_text)
			{
				// Null is stored as an empty string. The saved selection is clamped to the new
				// text. For example, length 3 with start 5 and length 4 gives start 3 and length
				// 0.
				m_text = (value == null) ? string.Empty : value;
				m_selectionStart = Math.Min(m_selectionStart, m_text.Length);
				m_selectionLength = Math.Min(m_selectionLength, m_text.Length - m_selectionStart);

				// With a control, TextChanged arrives through TextBoxEx.OnTextChanged and
				// SetInternalText. Raising it here too would fire it twice.
				if(Control == null)
				{
					SmartItem.Invalidate();
					OnTextChanged(EventArgs.Empty);
				}
				else
				{
					this.Control.Text = value;
				}
			}
		  }
		}

		#endregion

		#endregion

		#region Embedded Classes

		/// <summary>
		/// Real text box shown while the item is edited. It forwards focus, mouse and key input to
		/// the owning SmartItem and SmartControl.
		/// </summary>
		internal class TextBoxEx : TextBox
		{
			#region Constructors & Finalizers

			internal TextBoxEx( VirtualTextBox owner )
			{
				this.m_virtualTextBox = owner;
			}

			#endregion

			#region Member Variables

			private VirtualTextBox m_virtualTextBox = null;

			#endregion

			#region Properties

			private SmartControl SmartControl
			{
				get
				{
					// Null while the box has no parent. The mouse handlers check for this.
					return (SmartControl) this.Parent;
				}
			}

			private SmartItem SmartItem
			{
				get
				{
					return m_virtualTextBox.SmartItem;
				}
			}

			#endregion

			#region Methods

			#region Overridden Methods

			protected override void OnTextChanged(EventArgs e)
			{
				base.OnTextChanged (e);
				this.m_virtualTextBox.SetInternalText( base.Text );
			}

			protected override void OnMouseHover(EventArgs e)
			{
				base.OnMouseHover (e);
				this.SmartItem.InvokeMouseHover ();
			}

			protected override void OnMouseMove(MouseEventArgs e)
			{
				base.OnMouseMove (e);

				SmartControl smartControl = this.SmartControl;
				if(smartControl != null)
					smartControl.DoMouseMove (e);
			}

			protected override void OnMouseLeave(EventArgs e)
			{
				base.OnMouseLeave (e);

				SmartControl smartControl = this.SmartControl;
				if(smartControl != null)
					smartControl.DoMouseMove ();
			}

			protected override void OnMouseEnter(EventArgs e)
			{
				base.OnMouseEnter (e);

				SmartControl smartControl = this.SmartControl;
				if(smartControl != null)
					smartControl.DoMouseMove ();
			}

			protected override void OnEnter(EventArgs e)
			{
				// Giving the box focus selects its item when the item allows selection.
				if((this.SmartItem != null) && this.SmartItem.CanBeSelected)
					this.SmartItem.Selected = true;

				base.OnEnter (e);
			}

			protected override void OnKeyDown(KeyEventArgs e)
			{
				// The SmartControl sees the key before the text box handles it.
				this.SmartControl.InvokeKeyDown (e);
				base.OnKeyDown (e);
			}

			protected override void OnKeyPress(KeyPressEventArgs e)
			{
				this.SmartItem.InvokeKeyPress (e);

				// The item still sees Tab, but the box never inserts it as a character.
				if(e.KeyChar == ((char)Keys.Tab))
				{
					e.Handled = true;
				}
				else
				{
					base.OnKeyPress (e);
				}
			}

			protected override void OnKeyUp(KeyEventArgs e)
			{
				this.SmartControl.InvokeKeyUp (e);
				base.OnKeyUp (e);
			}

			protected override bool IsInputKey(Keys keyData)
			{
				switch(keyData)
				{
					// Tab and Shift+Tab are treated as input keys, so they reach the key handlers
					// instead of moving focus.
					case Keys.Tab:
					{
						return true;
					}

					case Keys.Shift | Keys.Tab:
					{
						return true;
					}
				}

				// The SmartControl can claim further keys as input keys.
				if(this.SmartControl.InvokeIsInputKey(keyData))
					return true;

				return base.IsInputKey (keyData);
			}

			protected override AccessibleObject CreateAccessibilityInstance()
			{
				return new VirtualControlAccessibleObject(this, m_virtualTextBox.SmartItem);
			}

			#endregion

			#endregion
		}
		#endregion
	}
}
