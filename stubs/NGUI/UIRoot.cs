// Stand-in for NGUI's UIRoot: marks the top of a UI hierarchy so that it can be found.
using UnityEngine;

public class UIRoot : MonoBehaviour { }
