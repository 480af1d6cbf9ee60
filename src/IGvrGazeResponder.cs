using UnityEngine;

/// A class can implement this interface to receive gaze status events on an object.
public interface IGvrGazeResponder {
  /// Called when the user's look starts hitting an object.
  void OnGazeEnter();

  /// Called when the user's look stops hitting an object.
  void OnGazeExit();

  /// Called when the user has triggered the object via designated action mechanism.
  void OnGazeTrigger();
}
