/*
 * Starts an asynchronous load of the named scene and keeps no handle to it.
 */
namespace Util
{
    public class SceneManager
    {
        public void LoadSceneAsync(string name)
        {
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(name);
        }
    }
}
