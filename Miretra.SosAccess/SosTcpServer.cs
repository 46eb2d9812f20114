/*
 * Accepts TCP clients on a port and relays each connection's requests to subscribers. Start begins
 * an asynchronous accept. Each accepted socket is offered to ClientConnecting handlers, which may
 * reject it; accepted ones are wrapped in a ClientConnection whose RequestReceived events this
 * server raises again. Stop ends listening and terminates every stored connection. Handler
 * exceptions are caught and dropped.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Net;

namespace Miretra.SosAccess
{
    public class SosTcpServer
    {
        private TcpListener serverSocket;
        /// <summary>
        /// Volatile so that accept callbacks on other threads see the flag that Stop sets.
        /// </summary>
        private volatile bool disposed = false;
        /// <summary>
        /// Guarded by locking the list itself, since callbacks add to it while Stop iterates over
        /// it.
        /// </summary>
        private List<ClientConnection> connectedClients = new List<ClientConnection>();

        public SosTcpServer(int port)
        {
            this.serverSocket = new TcpListener(IPAddress.Any, port);
        }

        public void Start()
        {
            this.serverSocket.Start();
            serverSocket.BeginAcceptTcpClient(new AsyncCallback(ClientConnected), serverSocket);
        }

        /// <summary>
        /// Runs as the accept callback and returns at once after Stop has set disposed. Otherwise
        /// it ends the accept, consults the ClientConnecting handlers, then starts and records the
        /// connection or closes the socket. Any failure is swallowed, and a new accept is begun
        /// regardless.
        /// </summary>
        void ClientConnected(IAsyncResult asyncResult)
        {
            try
            {
                if (disposed) return;
                TcpListener listener = (TcpListener)asyncResult.AsyncState;

                TcpClient clientSocket = listener.EndAcceptTcpClient(asyncResult);
                ClientConnectingEventArgs eventArgs = new ClientConnectingEventArgs(clientSocket.Client.RemoteEndPoint);
                OnClientConnecting(eventArgs);
                // A handler sets Reject to refuse the client. The socket is then closed and never
                // wrapped.
                if (!eventArgs.Reject)
                {
                    ClientConnection clientConnection = new ClientConnection(clientSocket);
                    // Subscribing before Start means no request from this client can be raised
                    // before the server is listening for it.
                    clientConnection.RequestReceived += new EventHandler<RequestReceivedEventArgs>(client_RequestReceived);
                    clientConnection.Start();
                    lock (connectedClients)
                    {
                        this.connectedClients.Add(clientConnection);
                    }
                }
                else
                {
                    clientSocket.Close();
                }
                
            }
            catch (Exception)
            {
            }
            // listen for new connections again 
            try
            {
                // Exceptions here are swallowed, such as the one thrown after Stop has cleared
                // serverSocket, and the accept loop then ends.
                this.serverSocket.BeginAcceptSocket(new AsyncCallback(ClientConnected), serverSocket);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Forwards each connection's request to this server's own subscribers, with the server as
        /// sender.
        /// </summary>
        void client_RequestReceived(object sender, RequestReceivedEventArgs e)
        {
            OnRequestReceived(e);
        }

        public void Stop()
        {
            // Setting disposed before stopping the listener lets an accept callback triggered by
            // Stop return early.
            disposed = true;
            this.serverSocket.Stop();
            this.serverSocket = null;
            lock (connectedClients)
            {
                foreach (ClientConnection clientConnection in connectedClients)
                {
                    clientConnection.Terminate();
                }
            }
        }

        /// <summary>
        /// Handlers live in explicit fields so the event accessors can be marked Synchronized,
        /// which locks the instance during add and remove.
        /// </summary>
        EventHandler<RequestReceivedEventArgs> requestReceived;
        protected void OnRequestReceived(RequestReceivedEventArgs e)
        {
            if (this.requestReceived != null)
            {
                try
                {
                    this.requestReceived(this, e);
                }
                catch (Exception)
                {
                }
            }
        }
        public event EventHandler<RequestReceivedEventArgs> RequestReceived
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { requestReceived += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { requestReceived -= value; }
        }

        EventHandler<ClientConnectingEventArgs> clientConnecting;
        protected void OnClientConnecting(ClientConnectingEventArgs e)
        {
            if (this.clientConnecting != null)
            {
                try
                {
                    this.clientConnecting(this, e);
                }
                catch (Exception)
                {
                }
            }
        }
        public event EventHandler<ClientConnectingEventArgs> ClientConnecting
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { clientConnecting += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { clientConnecting -= value; }
        }
    }
       
}
