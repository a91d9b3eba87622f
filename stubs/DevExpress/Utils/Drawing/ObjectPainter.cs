// Stand-in for DevExpress (DevExpress.Utils.Drawing): the painter and paint arguments that a
// custom-draw event hands out, so a handler can draw the default look and then add to it.
using System.Windows.Forms;

namespace DevExpress.Utils.Drawing
{
	/// <summary>What an element is painted with: here the grid cell's own paint arguments.</summary>
	public class ObjectInfoArgs
	{
		internal ObjectInfoArgs(DataGridViewCellPaintingEventArgs cell)
		{
			Cell = cell;
		}

		internal DataGridViewCellPaintingEventArgs Cell { get; private set; }
	}

	public class ObjectPainter
	{
		/// <summary>Draws the element the default way.</summary>
		public virtual void DrawObject(ObjectInfoArgs e)
		{
			e.Cell.Paint(e.Cell.ClipBounds, DataGridViewPaintParts.All);
		}
	}
}
