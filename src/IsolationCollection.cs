/*
 * Holds a list of isolations, each pairing a display name with a child name.
 */
using System.Collections.Generic;

public class IsolationCollection
{
  public List<Isolation> Isolations = new List<Isolation>();
}

public class Isolation
{
  public string DisplayName;
  public string ChildName;
}
