// Stand-in for the Standard Assets' MouseLook: the scripts only turn it off and on, so it has nothing of its own.
public class MouseLook : UnityEngine.MonoBehaviour { }
