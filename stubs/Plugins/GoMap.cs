// Stand-in for GO Map's MoveAvatar and TwoXOrbitGesture: the map tiles and GPS are a host, so these only hold their links.
using UnityEngine;

public class MoveAvatar : MonoBehaviour { public GameObject avatarFigure; }

public class TwoXOrbitGesture : MonoBehaviour { public Transform target; }
