/*
 * Pairs a BSWorkspace with an IBSPanel in two public fields, both set by the constructor.
 */
using CommonLib;

namespace MelraVan
{
	public class PanelCoordinate
    {
		public BSWorkspace _workspace;
		public IBSPanel _iBSPanel;

		public PanelCoordinate(BSWorkspace workspace, IBSPanel iBSPanel)
		{
			_workspace = workspace;
			_iBSPanel = iBSPanel;
		}
	}
}
