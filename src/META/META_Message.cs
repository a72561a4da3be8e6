/*
 * Declares a delegate type taking one string and returning nothing.
 */
namespace META {
	public delegate void _Message(string str);
}
