/*
 * Adapts a plain Windows Forms Form to IBSPanel, so a standalone window hosts an RSUserControl the
 * same way a dock panel does; the docking-only members are empty or return fixed values.
 */
using System.Windows.Forms;

namespace CommonLib
{
  public class BSFormPanel : IBSPanel
  {
    private Form _form;

    public BSFormPanel(Form form)
    {
      _form = form;
    }

    #region IBSPanel Members

    public RSUserControl GetRSUserControl()
    {
      RSUserControl ret = null;
      if (_form.Controls != null && _form.Controls.Count > 0)
      {
        // The form's first control is taken as the hosted RSUserControl; the method returns null
        // when the form has no controls.
        ret = (RSUserControl)_form.Controls[0];
      }
      return ret;
    }

    public void AddRSUserControl(RSUserControl ctrl)
    {
      ctrl.HostPanel = this;
      _form.Controls.Add(ctrl);
    }

    public void SetFocusToUserControl()
    {
      // The form is activated before focus moves to its first control.
      _form.Activate();
      if (_form.Controls != null && _form.Controls.Count > 0)
      {
        _form.Controls[0].Focus();
      }
    }

    public bool IsTab
    {
      get { return false; }
    }

    public bool Visible
    {
      get { return _form.Visible; }
      set { _form.Visible = value; }
    }

    public IBSPanel ParentPanel
    {
      get { return null; ; }
    }

    public void Show()
    {
      _form.Show();
    }

    public void Close()
    {
      _form.Close();
    }

    public void SetActivedChild()
    {
    }

    public bool IsDetached
    {
      // A form counts as detached once it has been disposed.
      get { return _form.IsDisposed; }
    }

    public string Text 
    {
      get
      {
        return _form.Text;
      }
      set
      {
        _form.Text = value;
      }
    }

    public void MakeFloat(int x, int y)
    {
    }

    public void SetActive()
    {
      _form.Activate();
    }

    public Form Form
    {
      get
      {
        return _form;
      }
    }

    #endregion
  }
}
