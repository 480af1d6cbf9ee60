namespace Gvr.Internal {
  /// Source of controller state.
  internal interface IControllerProvider {
    /// Called when the application is paused.
    void OnPause();

    /// Called when the application resumes.
    void OnResume();

    /// Reads the current controller state into the given object.
    void ReadState(ControllerState outState);
  }
}
