// Stand-in for Unity 4 Standard Assets' AntialiasingAsPostEffect image effect: a component
// that can be switched on and off; no rendering is done.
public class AntialiasingAsPostEffect : UnityEngine.MonoBehaviour {
}
