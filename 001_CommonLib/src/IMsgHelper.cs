namespace CommonLib
{
  /// <summary>
  /// Summary description for IMsgHelper.
  /// </summary>
  public interface IMsgHelper
  {
    /// <summary>
    /// Shows the message panel.
    /// </summary>
    void ShowMsgPanel();
  }
}
