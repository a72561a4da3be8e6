/*
 * Walks a character each frame by myMove at speed units per second, and myDir holds the last
 * direction walked. Only the copy flagged isPlayer reads the arrow keys, and it reports each
 * change of move, with its position and facing, through ConnectServer.Instance. Other copies walk
 * by whatever myMove was last given.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ChatServer
{
    public class xxPlayer : MonoBehaviour
    {
        public MOVE myMove = MOVE.STOP;
        public MOVE myDir = MOVE.DOWN;
        public bool isPlayer;
        public float speed = 2.0f;
        public Text NickName;
        public Text ChatText;

        public void SetDirection(MOVE dir)
        {
            myDir = dir;
        }

        public void SetChatText(string text)
        {
            ChatText.text = text;
        }

        void Update()
        {
            if (isPlayer)
            {
                MOVE move = MOVE.STOP;
                // Keys are checked in order, so up beats down, down beats left and left beats
                // right; holding no key gives STOP.
                if (Input.GetKey(KeyCode.UpArrow)) move = MOVE.UP;
                else if (Input.GetKey(KeyCode.DownArrow)) move = MOVE.DOWN;
                else if (Input.GetKey(KeyCode.LeftArrow)) move = MOVE.LEFT;
                else if (Input.GetKey(KeyCode.RightArrow)) move = MOVE.RIGHT;

                if (move != myMove)
                {
                    myMove = move;
                    // STOP leaves myDir as it was, so a player that stops still reports the way it
                    // last faced.
                    if (move != MOVE.STOP) SetDirection(move);
                    Vector3 pos = transform.position;
                    ConnectServer.Instance.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "MOVE:{0}:{1}:{2}:{3}", pos.x, pos.y, (int)myMove, (int)myDir));
                }
            }
            else if (myMove != MOVE.STOP)
            {
                SetDirection(myMove);
            }

            Vector3 p = transform.position;
            // The step is scaled by frame time: at speed 2 and a 0.02 s frame it is 0.04 units.
            // STOP matches no case below, so the position stays put.
            float step = speed * Time.deltaTime;
            switch (myMove)
            {
                case MOVE.DOWN: p.y -= step; break;
                case MOVE.UP: p.y += step; break;
                case MOVE.LEFT: p.x -= step; break;
                case MOVE.RIGHT: p.x += step; break;
            }
            transform.position = p;
        }
    }
}
