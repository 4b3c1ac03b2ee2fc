/*
 * Shows an image file in a zoomed picture box that fills the window, with a size label beneath it,
 * and keeps the record's UID so callers can tell which record it previews; Escape closes the
 * window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RALRAREX.DeDuplicator.Properties;

namespace RALRAREX.DeDuplicator
{
  class PreviewForm : Form
  {
    public readonly long LinkUID;

    public PreviewForm(ScanStorage.ViewFileRecord frec)
    {
      LinkUID = frec.UID;
      this.Text = frec.Path;
      this.Icon = Resources.icon_disk_lookup;

      var pic = new PictureBox() { ImageLocation = frec.Path, Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
      pic.LoadCompleted += OnLoadCompleted;
      Controls.Add(pic);

      var info = new Label() { Text = String.Format(" Size: {0:N0}", frec.Length), TextAlign = ContentAlignment.MiddleLeft, Dock = DockStyle.Bottom };
      Controls.Add(info);
    }

    private void OnLoadCompleted(object sender, AsyncCompletedEventArgs e)
    {
      if (e.Error == null && !e.Cancelled)
      {
        // The label was added after the picture box, so it sits at index 1 in Controls.
        var info = (Label)Controls[1];
        var img = ((PictureBox)sender).Image;
        // Resolution and DPI are appended only after a load that succeeded and was not cancelled,
        // when Image has been read from the file.
        info.Text += String.Format("   Res: {0}x{1}x{2} bpp   DPI: {3}:{4}", img.Width, img.Height, Image.GetPixelFormatSize(img.PixelFormat), img.HorizontalResolution, img.VerticalResolution);
      }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e.KeyData == Keys.Escape)
      {
        // Escape is marked handled and closes the form without reaching the base handler, while
        // other keys pass through to it.
        e.Handled = true;
        Close();
      }
      else
        base.OnKeyDown(e);
    }
  }
}
