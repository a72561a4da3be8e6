/*
 * Starts the server on port 10000, then sleeps forever because its threads are background threads.
 */
namespace ChatServer
{
    class Program
    {
        static void Main(string[] args)
        {
            Server svrObj = new Server(10000);

            while (true)
            {
                System.Threading.Thread.Sleep(1);
            }
        }
    }
}
