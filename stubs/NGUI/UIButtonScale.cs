// Stand-in for NGUI's UIButtonScale: the hover/press scale effect, which here is only its enabled flag.
using UnityEngine;

public class UIButtonScale : MonoBehaviour { }
