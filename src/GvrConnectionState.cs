/// <summary>
/// States of a controller connection, from disconnected through connecting to connected, or error.
/// </summary>
public enum GvrConnectionState {
  Disconnected,
  Scanning,
  Connecting,
  Connected,
  Error
}
