/*
 * Abstracts a dockable panel that holds an RSUserControl: visibility, caption, parent, tab and
 * detached state, show and close, floating at x and y, and activation.
 */
using System.Windows.Forms;

namespace CommonLib
{
  public interface IBSPanel
  {
    RSUserControl GetRSUserControl();
    void AddRSUserControl(RSUserControl ctrl);
    void SetFocusToUserControl();
    bool IsTab
    {
      get;
    }
    bool Visible
    {
      get;
      set;
    }
    IBSPanel ParentPanel
    {
      get;
    }
    void Show();
    void Close();
    void SetActivedChild();
    bool IsDetached
    {
      get;
    }
    string Text
    {
      get;
      set;
    }
    void MakeFloat(int x, int y);
    void SetActive();
  }
}
