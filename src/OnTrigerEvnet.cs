/// <summary>
/// Raised by a TrigerArea with its id when something enters it.
/// </summary>
public delegate void OnTrigerEvnet(int id);
