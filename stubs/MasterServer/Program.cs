// Plain stand-in for Unity's master server: keeps the games that register (while their connection stays open) and answers host lists by game type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using static UnityEngine.MasterServerLines;

// Text lines, fields separated by tabs (escaped as \t, \n, \r, \\): from a game "REGISTER type name comment
// limit connected port", "UPDATE connected", "LIST type"; to it one "HOST type name comment connected limit ip
// port" line per registered game of that type, then "END".
class Host
{
    public string type;
    public string name;
    public string comment;
    public int limit;
    public int connected;
    public string ip;
    public int port;
}

static class Program
{
    static readonly object gate = new object();
    static readonly List<Host> hosts = new List<Host>();

    static int Main(string[] args)
    {
        int port = 23466;
        if (args.Length > 0 && !int.TryParse(args[0], out port))
        {
            Console.Error.WriteLine("usage: MasterServer [port]");
            return 2;
        }
        // Binds only the loopback address, so only games on this machine can register or list;
        // Unity's master server accepts games from other machines, over RakNet's UDP connections
        // instead of text lines on TCP.
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        try
        {
            listener.Start();
        }
        catch (SocketException e)
        {
            Console.Error.WriteLine("cannot listen on 127.0.0.1:" + port + ": " + e.Message);
            return 1;
        }
        Print("master server listening on 127.0.0.1:" + port);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Thread thread = new Thread(() => Serve(client));
            thread.IsBackground = true;
            thread.Start();
        }
    }

    static void Serve(TcpClient client)
    {
        string from = client.Client.RemoteEndPoint.ToString();
        Host registered = null;
        try
        {
            NetworkStream stream = client.GetStream();
            StreamReader reader = new StreamReader(stream, new UTF8Encoding(false));
            StreamWriter writer = new StreamWriter(stream, new UTF8Encoding(false));
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                string[] f = Fields(line);
                if (f[0] == "REGISTER" && f.Length == 7)
                {
                    lock (gate)
                    {
                        hosts.Remove(registered);
                        registered = new Host
                        {
                            type = f[1],
                            name = f[2],
                            comment = f[3],
                            limit = int.Parse(f[4]),
                            connected = int.Parse(f[5]),
                            ip = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString(),
                            port = int.Parse(f[6])
                        };
                        hosts.Add(registered);
                    }
                    Print("registered " + Describe(registered));
                }
                else if (f[0] == "UPDATE" && f.Length == 2 && registered != null)
                {
                    lock (gate)
                    {
                        registered.connected = int.Parse(f[1]);
                    }
                    Print("updated " + Describe(registered));
                }
                else if (f[0] == "LIST" && f.Length == 2)
                {
                    StringBuilder answer = new StringBuilder();
                    int count = 0;
                    lock (gate)
                    {
                        foreach (Host h in hosts)
                        {
                            if (h.type == f[1])
                            {
                                answer.Append(Line("HOST", h.type, h.name, h.comment, h.connected.ToString(), h.limit.ToString(), h.ip, h.port.ToString())).Append('\n');
                                count++;
                            }
                        }
                    }
                    answer.Append("END\n");
                    writer.Write(answer.ToString());
                    writer.Flush();
                    Print("listed " + count + " game(s) of type " + f[1] + " for " + from);
                }
                else
                {
                    Print("ignored from " + from + ": " + line);
                }
            }
        }
        catch (Exception e)
        {
            Print("connection from " + from + " failed: " + e.Message);
        }
        if (registered != null)
        {
            lock (gate)
            {
                hosts.Remove(registered);
            }
            Print("unregistered " + Describe(registered));
        }
        client.Close();
    }

    static string Describe(Host h)
    {
        return h.type + " '" + h.name + "' (" + h.comment + ") " + h.connected + "/" + h.limit + " players at " + h.ip + ":" + h.port;
    }

    static void Print(string text)
    {
        lock (gate)
        {
            Console.WriteLine(text);
        }
    }
}
