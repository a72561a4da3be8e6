/*
 * Movement directions numbered from STOP as 0, then DOWN, UP, LEFT and RIGHT.
 */
namespace ChatServer {
	public enum MOVE
	{
		STOP=0,
		DOWN,
		UP,
		LEFT,
		RIGHT,
	};
}
