using UnityEngine;

// The effect shown when a block takes a hit and lives on.
public class DamageEffect : BlockEffect {
}
