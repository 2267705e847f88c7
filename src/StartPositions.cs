/*
 * Plain class, not a component, holding an array of start position transforms.
 */
using UnityEngine;

public class StartPositions
{
    public Transform[] startPositions;
}
