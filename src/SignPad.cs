using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Imaging;

/// <summary>
/// Captures mouse strokes on a PictureBox into an in-memory bitmap; the constructor hooks mouse
/// events and starts with a blank white image.
/// </summary>
public class SignPad
{
	PictureBox pic_;
	Image img;
	bool draw;
	Point old;
	Graphics gr_;

	public SignPad(PictureBox pic)
	{
		pic_ = pic;
		pic_.MouseMove += new MouseEventHandler(SignPad_MouseMove);
		pic_.MouseDown += new MouseEventHandler(SignPad_MouseDown);
		pic_.MouseUp += new MouseEventHandler(SignPad_MouseUp);
		Clear();
	}

	public static Image Load(string s)
	{
		byte[] buf = Convert.FromBase64String(s);
		MemoryStream mem = new MemoryStream(buf);
		// An image read from a stream needs it open while it lives, so a copy is handed out.
		Image read = Image.FromStream(mem);
		Image img = new Bitmap(read);
		read.Dispose();
		mem.Close();
		return img;
	}

	static bool abort() { return true; }

	public string Save()
	{
		// Scales to 200 pixels wide keeping aspect ratio, e.g. a 400x100 pad gives 200x50; a
		// zero-width image would divide by zero.
		Image thumbnail = img.GetThumbnailImage(200, 200 * img.Height / img.Width, new Image.GetThumbnailImageAbort(abort), IntPtr.Zero);
		MemoryStream mem = new MemoryStream();
		// JPEG keeps the base64 text small for storage.
		thumbnail.Save(mem, System.Drawing.Imaging.ImageFormat.Jpeg);
		String base64 = System.Convert.ToBase64String(mem.ToArray());
		mem.Close();
		thumbnail.Dispose();
		return base64;
	}

	public void Clear()
	{
		// The bitmap matches the PictureBox size at the moment of clearing, so resize the box
		// before calling this. The previous bitmap is disposed once the box shows the new one.
		Image previous = img;
		if (gr_ != null)
			gr_.Dispose();
		img = new Bitmap(pic_.Width, pic_.Height);
		gr_ = Graphics.FromImage(img);
		gr_.Clear(Color.White);
		gr_.Save();
		pic_.Image = img;
		if (previous != null)
			previous.Dispose();
		draw = false;
		old = Point.Empty;
	}

	private void SignPad_MouseUp(object sender, MouseEventArgs e)
	{
		draw = false;
	}

	private void SignPad_MouseDown(object sender, MouseEventArgs e)
	{
		draw = true;
		// Stamps a 5x5 dot so a single click without movement still leaves a mark.
		gr_.FillRectangle(Brushes.Black, new Rectangle(e.X, e.Y, 5, 5));
		gr_.Save();
		pic_.Image = img;
		old = new Point(e.X, e.Y);
	}

	private void SignPad_MouseMove(object sender, MouseEventArgs e)
	{
		// Only drags with the left button draw; MouseDown sets the start point in old.
		if (e.Button == MouseButtons.Left)
		{
			using (Pen p = new Pen(Brushes.Black, 5))
				gr_.DrawLine(p, e.Location, old);
			gr_.Save();
			pic_.Image = img;
			old = e.Location;
		}
	}
}
