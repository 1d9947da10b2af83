/*
 * Player positions, plus camera placement and goalkeeper position, for one formation view.
 */
using UnityEngine;

public class FormationData {
    public Vector3[] positions;
    public Vector3 cameraPosition;
    public Quaternion cameraRotation;
    public Vector3 goalkeeperPosition;
}
