using UnityEngine;

// The effect shown along a released row or column.
public class LineReleaseEffect : BlockEffect {
}
