// Stand-in for the uGUI particle add-on (UIParticleSystem): a component that draws nothing.
public class UIParticleSystem : UnityEngine.MonoBehaviour
{
}
