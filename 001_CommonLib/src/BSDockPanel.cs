/*
 * Adapts a DevExpress DockPanel to IBSPanel, treating the first control in its ControlContainer as
 * the hosted RSUserControl; most members pass straight through to the wrapped panel.
 */
using DevExpress.XtraBars.Docking;

namespace CommonLib
{
  public class BSDockPanel : IBSPanel
  {
    DockPanel _dockPanel;

    public BSDockPanel(DockPanel dockPanel)
    {
      _dockPanel = dockPanel;
    }

    #region IBSPanel Members

    public RSUserControl GetRSUserControl()
    {
      RSUserControl ret = null;
      // Returns null when the container is missing or empty; if the first control is not an
      // RSUserControl, the cast throws.
      if (_dockPanel.ControlContainer != null && _dockPanel.ControlContainer.Controls != null && _dockPanel.ControlContainer.Controls.Count > 0)
      {
        ret = (RSUserControl)_dockPanel.ControlContainer.Controls[0];
      }
      return ret;
    }

    public void AddRSUserControl(RSUserControl ctrl)
    {
      // The control gets a back-reference to this wrapper before it is added to the container.
      ctrl.HostPanel = this;
      _dockPanel.ControlContainer.Controls.Add(ctrl);
    }

    public void SetFocusToUserControl()
    {
      if (_dockPanel.ControlContainer != null && _dockPanel.ControlContainer.Controls != null && _dockPanel.ControlContainer.Controls.Count > 0)
      {
        _dockPanel.ControlContainer.Controls[0].Focus();
      }
    }

    public bool IsTab
    {
      get { return _dockPanel.IsTab; }
    }

    public bool Visible
    {
      get 
      {
        bool ret = true;
        // Any visibility other than Visible, such as auto-hide, reads as not visible.
        if (_dockPanel.Visibility != DevExpress.XtraBars.Docking.DockVisibility.Visible)
        {
          ret = false;
        }
        return ret; 
      }
      set 
      {
        // Only true is applied; assigning false leaves the panel's visibility unchanged.
        if (value)
        {
          _dockPanel.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Visible;
        }
      }
    }

    public IBSPanel ParentPanel
    {
      get
      {
        IBSPanel ret = null;
        if (_dockPanel.ParentPanel != null)
        {
          // A new wrapper is built on every read, so two reads give distinct objects for the same
          // parent.
          ret = new BSDockPanel(_dockPanel.ParentPanel);
        }
        return ret;
      }
    }

    public void Show()
    {
      _dockPanel.Show();
    }

    public void Close()
    {
      _dockPanel.Close();
    }

    public void SetActivedChild()
    {
      // Makes this panel the active child of its parent container; with no parent, nothing
      // happens.
      if (_dockPanel.ParentPanel != null)
      {
        _dockPanel.ParentPanel.ActiveChild = _dockPanel;
      }
    }

    public bool IsDetached
    {
      get 
      {
        bool ret = false;
        // A panel without a DockManager counts as detached. SetActive needs the manager and would
        // throw on such a panel.
        if (_dockPanel.DockManager == null)
        {
          ret = true;
        }
        return ret;
      }
    }

    public string Text
    {
      get
      {
        return _dockPanel.Text;
      }
      set
      {
        _dockPanel.Text = value;
      }
    }

    public void MakeFloat(int x, int y)
    {
      _dockPanel.MakeFloat();
      _dockPanel.Refresh();
    }

    public void SetActive()
    {
      _dockPanel.DockManager.ActivePanel = _dockPanel;
    }

    public DevExpress.XtraBars.Docking.DockPanel DockPanel
    {
      get
      {
        return _dockPanel;
      }
    }


    #endregion
  }
}
