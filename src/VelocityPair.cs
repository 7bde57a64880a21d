using UnityEngine;

/// <summary>
/// A ragdoll part's velocity and angular velocity, kept while the game is paused.
/// </summary>
public class VelocityPair {

    public Vector3 val{ get; set; }

    public Vector3 aVal{ get; set; }

}
