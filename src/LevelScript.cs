using UnityEngine;
using UnityEngine.SceneManagement;

namespace UntitledTankGame
{
    public class LevelScript : MonoBehaviour
    {
        public Texture2D CursorReticle;

        // Use this for initialization
        void Start()
        {
            Cursor.SetCursor(CursorReticle, new Vector2(CursorReticle.width / 2, CursorReticle.height / 2), CursorMode.Auto);
        } 

        // Update is called once per frame
        void Update()
        {

        }

    }
}
