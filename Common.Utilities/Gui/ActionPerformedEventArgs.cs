using System;

namespace Common.Utilities.Gui
{
  /// <summary>
  /// Carries the action that was performed.
  /// </summary>
  public class ActionPerformedEventArgs : EventArgs
  {
    private readonly Action action;

    public ActionPerformedEventArgs( Action action )
    {
      this.action = action;
    }

    public Action Action { get { return action; } }
  }
}
