/*
 * Extends Button with a drop-down arrow strip at the right edge (left under right-to-left) that
 * opens a ContextMenuStrip, and can make the button take on the image and text of a menu item. All
 * flags live in the bit set _state: the menu-shown bit is toggled by a mouse-up or key press on
 * the arrow and cleared by the menu's Closed handler, while the two follow bits decide whether
 * item clicks and checks change the followed item. Every visible change of the followed item goes
 * through OnFollowDropDownItem, which saves the button's own image before an item's image replaces
 * it. DeferFollowDropDownItem delays that step through a Win32 timer that WndProc handles.
 */
using System;
using System.Linq;

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RALRAREX.WinAPI;

namespace RALRAREX.WinForms {
	public class SplitButton : Button {

		public SplitButton() {}

		[DefaultValue(null)]
		public ContextMenuStrip DropDownMenu {
			get {
				return _dropDownMenu;
			}
			set {
				// Handlers are moved from the old menu to the new one, but only outside the
				// designer. The shown bit and the followed item are reset; the button's current
				// image and text are left as they are.
				if (_dropDownMenu != value) {
					if (_dropDownMenu != null && !DesignMode) {
						_dropDownMenu.Closed -= OnDropDownMenuClosed;
						_dropDownMenu.ItemClicked -= OnDropDownMenuItemClicked;
						if ((_state & STATE_MENU_SHOWN) != 0) _dropDownMenu.Close();
					}

					_dropDownMenu = value;
					_state &= ~(STATE_MENU_SHOWN);
					_followDropDownItem = null;

					if (_dropDownMenu != null && !DesignMode) {
						_dropDownMenu.Closed += OnDropDownMenuClosed;
						_dropDownMenu.ItemClicked += OnDropDownMenuItemClicked;
						// With both follow modes on, a new menu's checked item becomes the
						// followed item at once.
						if ((_state & (STATE_FOLLOW_CLICKED | STATE_FOLLOW_CHECKED)) == (STATE_FOLLOW_CLICKED | STATE_FOLLOW_CHECKED)) SeekDropDownFollowedItem();
					}
				}
			}
		}

		[DefaultValue(false)]
		public bool FollowDropDownClickedItem {
			get {
				return (_state & STATE_FOLLOW_CLICKED) != 0;
			}
			set {
				if (FollowDropDownClickedItem != value) {
					_state = (value ? _state | STATE_FOLLOW_CLICKED : _state & ~STATE_FOLLOW_CLICKED);
					if ((_state & (STATE_FOLLOW_CLICKED | STATE_FOLLOW_CHECKED)) == (STATE_FOLLOW_CLICKED | STATE_FOLLOW_CHECKED) && _dropDownMenu != null && !DesignMode) {
						SeekDropDownFollowedItem();
					}
				}
			}
		}

		[DefaultValue(false)]
		public bool FollowDropDownCheckedItem {
			get {
				return (_state & STATE_FOLLOW_CHECKED) != 0;
			}
			set {
				if (FollowDropDownCheckedItem != value) {
					_state = (value ? _state | STATE_FOLLOW_CHECKED : _state & ~STATE_FOLLOW_CHECKED);
					if ((_state & (STATE_FOLLOW_CLICKED | STATE_FOLLOW_CHECKED)) == (STATE_FOLLOW_CLICKED | STATE_FOLLOW_CHECKED) && _dropDownMenu != null && !DesignMode) {
						SeekDropDownFollowedItem();
					}
				}
			}
		}

		[DefaultValue((string)null)]
		public ToolStripMenuItem FollowDropDownItem {
			get {
				return _followDropDownItem;
			}
			set {
				if (_followDropDownItem != value) {
					OnFollowDropDownItem(value);
					// Setting the item directly while both follow modes are on turns
					// checked-following off, so later item clicks no longer change check marks.
					if ((_state & (STATE_FOLLOW_CLICKED | STATE_FOLLOW_CHECKED)) == (STATE_FOLLOW_CLICKED | STATE_FOLLOW_CHECKED) && !DesignMode) _state &= ~(STATE_FOLLOW_CHECKED);					
				}
			}
		}

		/// <summary>
		/// Checks sitem and unchecks every other top-level menu item; a null sitem unchecks them
		/// all. With both follow modes on, the button then follows sitem.
		/// </summary>
		public void SetDropDownCheckedItem(ToolStripMenuItem sitem) {
			if (_dropDownMenu != null) {
				foreach (ToolStripItem item in _dropDownMenu.Items) {
					ToolStripMenuItem mitem = item as ToolStripMenuItem;
					if (mitem != null) mitem.Checked = mitem == sitem;
				}

				if ((_state & (STATE_FOLLOW_CLICKED | STATE_FOLLOW_CHECKED)) == (STATE_FOLLOW_CLICKED | STATE_FOLLOW_CHECKED) && _followDropDownItem != sitem) OnFollowDropDownItem(sitem);
			}
		}

		public void DeferFollowDropDownItem(ToolStripMenuItem item, int delay) {
			if (_followDropDownItem != item) {
				// Without a delay or a window handle there is no timer to wait on, so the item is
				// applied at once.
				if (delay <= 0 || !IsHandleCreated) {
					OnFollowDropDownItem(item);
				} else {
					// The followed item is stored now, so the getter reports it, but Image and
					// Text change only when WM_TIMER arrives in WndProc. The button's own image is
					// saved first, as OnFollowDropDownItem does.
					_state |= STATE_DEFERRED;
					USER32.SetTimer(Handle, (IntPtr)TIMER_ID, delay, IntPtr.Zero);
					if (_defaultImage == null && (_followDropDownItem == null || _followDropDownItem.Image == null)) _defaultImage = Image;
					_followDropDownItem = item;
				}
				if ((_state & (STATE_FOLLOW_CLICKED | STATE_FOLLOW_CHECKED)) == (STATE_FOLLOW_CLICKED | STATE_FOLLOW_CHECKED) && !DesignMode) _state &= ~(STATE_FOLLOW_CHECKED);
			}
		}

		/// <summary>
		/// Restarts a pending deferral with a new delay; calling SetTimer again with the same id
		/// replaces the running timer. Does nothing if no deferral is pending.
		/// </summary>
		public void DeferFollowDropDownItem(int delay) {
			if (0 < delay && IsHandleCreated && (_state & STATE_DEFERRED) != 0) {
				USER32.SetTimer(Handle, (IntPtr)TIMER_ID, delay, IntPtr.Zero);
			}
		}

		protected override Padding DefaultPadding {
			get {
				Padding padding = base.DefaultPadding;
				// Reserves one scroll-bar arrow width for the drop-down strip on the side where
				// CalcDropDownButtonRect places it.
				if (RightToLeft == RightToLeft.Yes) padding.Left += SystemInformation.HorizontalScrollBarArrowWidth;
				else padding.Right += SystemInformation.HorizontalScrollBarArrowWidth;

				return padding;
			}
		}

		public override Size GetPreferredSize(Size szProp) {
			// Starts from three border widths and two border heights, then adds padding, keeping
			// at least an arrow width on the strip's side.
			Size size = SystemInformation.Border3DSize;
			size.Width *= 3; size.Height *= 2;

			size.Height += Padding.Vertical;
			if (RightToLeft == RightToLeft.Yes) {
				size.Width += Math.Max(Padding.Left, SystemInformation.HorizontalScrollBarArrowWidth);
				size.Width += Padding.Right;
			} else {
				size.Width += Padding.Left;
				size.Width += Math.Max(Padding.Right, SystemInformation.HorizontalScrollBarArrowWidth);
			}

			Size textSize = TextRenderer.MeasureText(Text, Font);
			// Example: text measuring 40x13 becomes 44x17; with a 16x16 image and ImageBeforeText,
			// 17 is added to the height and 60 to the width.
			if (!textSize.IsEmpty) {
				textSize.Height += 4;
				textSize.Width += 4;
			}

			Size imageSize = Image == null ? Size.Empty : Image.Size;

			switch (TextImageRelation) {
				case TextImageRelation.ImageBeforeText:
				case TextImageRelation.TextBeforeImage:
					size.Height += Math.Max(textSize.Height, imageSize.Height);
					size.Width += textSize.Width + imageSize.Width;
					break;
				case TextImageRelation.ImageAboveText:
				case TextImageRelation.TextAboveImage:
					size.Height += textSize.Height + imageSize.Height;
					size.Width += Math.Max(textSize.Width, imageSize.Width);
					break;
				case TextImageRelation.Overlay:
					size.Height += Math.Max(textSize.Height, imageSize.Height);
					size.Width += Math.Max(textSize.Width, imageSize.Width);
					break;
			}

			// With AutoSize off, the proposed size acts only as a minimum.
			if (!AutoSize) {
				size.Width = Math.Max(size.Width, szProp.Width);
				size.Height = Math.Max(size.Height, szProp.Height);
			}

			return size;
		}

		protected override void OnPaint(PaintEventArgs pevent) {
			base.OnPaint(pevent);

			Graphics graphics = pevent.Graphics;
			Rectangle r = CalcDropDownButtonRect();
			Size border3d = SystemInformation.Border3DSize;

			int x = RightToLeft == RightToLeft.Yes ? r.Right : r.Left; // must be left or right border of r
			// A shadow line beside a face-colored line forms the divider between the strip and the
			// rest of the button.
			graphics.DrawLine(SystemPens.ButtonShadow, x - 1, r.Top + border3d.Height, x - 1, r.Bottom - border3d.Height);
			graphics.DrawLine(SystemPens.ButtonFace, x, r.Top + border3d.Height, x, r.Bottom - border3d.Height);

			int midX = r.Left + (r.Width / 2);
			int midY = r.Top + (r.Height / 2);
			Point[] pt;
			// While the menu is shown the glyph is an 8x3 bar; otherwise it is a downward triangle
			// whose base spans midX-4 to midX+4 and whose tip is at midY+3.
			if ((_state & STATE_MENU_SHOWN) != 0) pt = new Point[] { new Point(midX - 4, midY - 1), new Point(midX + 4, midY - 1), new Point(midX + 4, midY + 2), new Point(midX - 4, midY + 2) };
			else pt = new Point[] { new Point(midX - 4, midY - 1), new Point(midX + 4, midY - 1), new Point(midX, midY + 3) };

			graphics.FillPolygon((Enabled ? SystemBrushes.ControlText : SystemBrushes.ButtonShadow), pt);

		}

		protected override void OnMouseUp(MouseEventArgs mevent) {
			if (mevent.Button == MouseButtons.Left && _dropDownMenu != null) {
				Rectangle r = CalcDropDownButtonRect();
				// A release on the strip toggles the menu and returns before base.OnMouseUp, so no
				// Click is raised. The menu opens below the button, aligned with its left edge.
				if (r.Contains(mevent.Location)) {
					_state ^= STATE_MENU_SHOWN;
					if ((_state & STATE_MENU_SHOWN) != 0) _dropDownMenu.Show(this, new Point(0, Height), ToolStripDropDownDirection.BelowRight);

					Invalidate(r);
					return;
				}
			}

			base.OnMouseUp(mevent);
		}

		protected override bool IsInputKey(Keys keyData) {
			// Down and Apps count as input keys only while the menu is closed, so OnKeyDown gets
			// them instead of dialog navigation.
			return ((keyData == Keys.Down || keyData == Keys.Apps) && (_state & STATE_MENU_SHOWN) == 0 && _dropDownMenu != null) || base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs kevent) {
			if ((kevent.KeyData == Keys.Down || kevent.KeyData == Keys.Apps) && _dropDownMenu != null && (_state & STATE_MENU_SHOWN) == 0) {
				_state |= STATE_MENU_SHOWN;

				kevent.Handled = true;
				_dropDownMenu.Show(this, new Point(0, Height), ToolStripDropDownDirection.BelowRight);

				Invalidate(CalcDropDownButtonRect());
			} else base.OnKeyDown(kevent);
		}

		protected override void OnClick(EventArgs e) {
			// The bit marks code running inside the button's Click handlers, so that
			// OnDropDownMenuItemClicked ignores item clicks raised from there. The finally clause
			// clears it even if a handler throws.
			_state |= STATE_CLICKED;
			try {
				base.OnClick(e);
			} finally {
				_state &= ~STATE_CLICKED;
			}
		}

		protected override void WndProc(ref Message m) {
			// Only this control's own timer id is consumed. The timer is killed so it fires once,
			// and then the stored item is applied.
			if (m.Msg == (int)WM.TIMER && m.WParam == (IntPtr)TIMER_ID) {
				_state &= ~STATE_DEFERRED;
				USER32.KillTimer(m.HWnd, m.WParam);
				OnFollowDropDownItem(_followDropDownItem);
			} else base.WndProc(ref m);
		}


		/// <summary>
		/// Example: a 100x30 client area with a 2x2 border and a 17-pixel arrow gives X=81, Y=2 and
		/// a 17x26 rectangle in left-to-right layout.
		/// </summary>
		private Rectangle CalcDropDownButtonRect() {
			Rectangle rc = this.ClientRectangle;
			Size border3d = SystemInformation.Border3DSize;
			rc.Y += border3d.Height; rc.Height -= 2 * border3d.Height;

			int cx = SystemInformation.HorizontalScrollBarArrowWidth;
			if (RightToLeft == RightToLeft.Yes) rc.X = rc.Left + border3d.Width;
			else rc.X = rc.Right - border3d.Width - cx;
			rc.Width = cx;

			return rc;
		}

		/// <summary>
		/// Follows the first checked top-level item. If no item is checked, the current followed
		/// item, if any, is checked instead.
		/// </summary>
		private void SeekDropDownFollowedItem() {
			foreach (ToolStripItem item in _dropDownMenu.Items) {
				ToolStripMenuItem mitem = item as ToolStripMenuItem;
				if (mitem != null && mitem.Checked) {
					if (_followDropDownItem != mitem) OnFollowDropDownItem(mitem);
					return;
				}
			}

			if (_followDropDownItem != null) _followDropDownItem.Checked = true;
		}

		private void OnFollowDropDownItem(ToolStripMenuItem item) {
			// The button's own image is saved only when no item image is showing and none was
			// saved yet, so an item's image is never taken as the default.
			if (_defaultImage == null && (_followDropDownItem == null || _followDropDownItem.Image == null)) {
				_defaultImage = Image;
			}
			_followDropDownItem = item;

			if (item != null) {
				Image = item.Image ?? _defaultImage;
				Text = item.Text;
			} else if (_defaultImage != null) {
				Image = _defaultImage;
				_defaultImage = null;
			}

		}

		private void OnDropDownMenuClosed(object sender, ToolStripDropDownClosedEventArgs e) {
			// When the menu closes because the arrow itself was pressed, the shown bit stays set,
			// so the coming OnMouseUp toggles it off instead of reopening the menu.
			if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked && Control.MouseButtons == MouseButtons.Left) {
				if (CalcDropDownButtonRect().Contains(PointToClient(Cursor.Position))) {
					_state |= STATE_MENU_SHOWN;
					return;
				}
			}

			_state &= ~(STATE_MENU_SHOWN);
			Invalidate(CalcDropDownButtonRect());
		}

		private void OnDropDownMenuItemClicked(object sender, ToolStripItemClickedEventArgs e) {
			// Acts only when click-following is on and the button's own Click is not running.
			if ((_state & (STATE_CLICKED | STATE_FOLLOW_CLICKED)) == STATE_FOLLOW_CLICKED) {
				ToolStripMenuItem mitem = e.ClickedItem as ToolStripMenuItem;

				if ((_state & STATE_FOLLOW_CHECKED) != 0) {
					foreach (ToolStripItem item in _dropDownMenu.Items) {
						ToolStripMenuItem menuItem = item as ToolStripMenuItem;
						if (menuItem != null) menuItem.Checked = menuItem == mitem;
					}
				}

				if (_followDropDownItem != mitem) OnFollowDropDownItem(mitem);
			}
		}

		/// <summary>
		/// Bit flags combined in _state.
		/// </summary>
		private const int STATE_MENU_SHOWN = 1;
		private const int STATE_CLICKED = 2;
		private const int STATE_FOLLOW_CLICKED = 4;
		private const int STATE_FOLLOW_CHECKED = 8;
		private const int STATE_DEFERRED = 16;
		/// <summary>
		/// Window timer id that WndProc matches against wParam for deferred following.
		/// </summary>
		private const int TIMER_ID = 2324;

		private int _state = 0;
		private ContextMenuStrip _dropDownMenu = null;
		private ToolStripMenuItem _followDropDownItem = null;
		/// <summary>
		/// The button's own image, kept while a followed item's image is showing.
		/// </summary>
		private Image _defaultImage = null;
	}
}
