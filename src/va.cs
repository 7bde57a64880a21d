using UnityEngine;

/// <summary>
/// Holds a pair of vectors; it has no behaviour of its own.
/// </summary>
public class va {

    public Vector3 val{ get; set; }

    public Vector3 aVal{ get; set; }

}
