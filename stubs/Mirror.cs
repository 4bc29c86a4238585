// Plain stand-in of the Mirror networking library: only what the game's scripts call, no networking.
namespace Mirror
{
    public class NetworkBehaviour : UnityEngine.MonoBehaviour
    {
        // Set by the host that spawns the player.
        public bool isLocalPlayer;

        public virtual void OnStartLocalPlayer()
        {
        }
    }
}
