// Stand-in for the Unity engine's rendering, animation and sound components and its blank assets:
// a plain headless replacement written for this project, not Unity's own code. Nothing is drawn or
// heard; each keeps the state the game sets.
namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 mainTextureOffset { get; set; }
    }

    public class MeshRenderer : Component
    {
        Material m_material;

        // One material per renderer, made on first use.
        public Material material
        {
            get { return m_material ??= new Material { name = name }; }
            set { m_material = value; }
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        string m_state;

        public void Play(string stateName)
        {
            m_state = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_name = m_state };
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;

        public bool IsName(string name) => m_name == name;
    }

    public class ParticleSystem : Component
    {
    }

    public class Camera : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
        }
    }
}
