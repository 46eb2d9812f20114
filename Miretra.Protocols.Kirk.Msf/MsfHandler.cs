/*
 * Keeps a session open to a message server over two TCP connections and drives queued text calls
 * over it. Start runs HandlerThread, which opens the command connection and then loops, waking
 * when handlerWakeup is signalled or once a second, to set up, expire and remove calls. The
 * command channel's login event sends init and listen, and its session event opens a second,
 * polling connection, marks the handler connected and raises Connected. The poller sends a poll
 * with the session id after its login and after every processed message, and routes call events to
 * the queued call whose CallReference matches. A broken connection on either channel ends the
 * pass, tears both channels down, raises Disconnected once and reconnects after a second, until
 * Stop is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using System.IO;
using System.Diagnostics;

namespace Miretra.Protocols.Kirk.Msf
{
    public class MsfHandler
    {
        private string host;
        private int port;

        private string user;
        private string password;

        /// <summary>
        /// Taken from the commander's session event and sent with every poll on the poller.
        /// </summary>
        private string sessionId;

        /// <summary>
        /// Written by Start and Stop and read by the handler thread; volatile so the loop sees the
        /// change without a lock.
        /// </summary>
        private volatile bool handlerDisposed;
        /// <summary>
        /// Set by either channel's failure handlers or by a failed connect, cleared once a new
        /// commander has started; setting it ends the inner loop.
        /// </summary>
        private volatile bool connectionBroken;

        private Thread handlerThread;

        /// <summary>
        /// Channel on the first connection; it receives login and session events, and InitiateCall
        /// passes it to OnSetup.
        /// </summary>
        private MsfChannelHandler commander = null;
        /// <summary>
        /// Channel on the second connection, created per session, which polls and reports call
        /// events.
        /// </summary>
        private MsfChannelHandler poller = null;

        /// <summary>
        /// Read when each channel is created, so a change takes effect from the next connection.
        /// </summary>
        private Encoding encoding = Encoding.ASCII;

        /// <summary>
        /// Shared with EnqueueTextCall callers and the poller's event handlers; every access locks
        /// the list itself.
        /// </summary>
        List<ITextCall> textCalls;

        /// <summary>
        /// Auto-reset, so each Set wakes the handler loop once; the loop also wakes every second
        /// without a signal.
        /// </summary>
        AutoResetEvent handlerWakeup;

        /// <summary>
        /// Guards Connected and Disconnected so each is raised only when the state actually
        /// changes.
        /// </summary>
        bool connected;

        private delegate void InitiateCallDelegate(ITextCall call);

        public bool IsConnected { get => connected; private set => connected = value; }

        public Encoding Encoding
        {
            get
            {
                return encoding;
            }
            set
            {
                encoding = value;
            }
        }

        /// <summary>
        /// The setter first writes an end message to the old channel and detaches its handlers,
        /// then attaches the same handlers to the new channel; assigning null therefore only tears
        /// down.
        /// </summary>
        private MsfChannelHandler Commander
        {
            get
            {
                return commander;
            }
            set
            {
                // Stop old message queue
                if (commander != null)
                {
                    commander.WriteMessage(new Msf(Msf.End));

                    commander.SessionCreated -= commander_SessionCreated;
                    commander.LoginAccepted -= commander_LoginAccepted;
                    commander.CallCreated -= commander_CallCreated;
                    commander.ConnectionBroken -= commander_ConnectionBroken;
                    commander.RawData -= new EventHandler<RawDataEventArgs>(commander_RawData);
                }

                commander = value;

                if (commander != null)
                {
                    commander.SessionCreated += commander_SessionCreated;
                    commander.LoginAccepted += commander_LoginAccepted;
                    commander.CallCreated += commander_CallCreated;
                    commander.ConnectionBroken += commander_ConnectionBroken;
                    commander.RawData += new EventHandler<RawDataEventArgs>(commander_RawData);
                }
            }
        }

        private MsfChannelHandler Poller
        {
            get
            {
                return poller;
            }
            // Same swap as Commander, except that no end message is written to the old poller.
            set
            {
                if (poller != null)
                {
                    poller.LoginAccepted -= poller_LoginAccepted;
                    poller.CallReleased -= poller_CallReleased;
                    poller.KeyPressed -= poller_KeyPressed;
                    poller.ConnectionBroken -= poller_ConnectionBroken;
                    poller.CallConnected -= poller_CallConnected;
                    poller.MessageProcessed -= poller_MessageProcessed;
                    poller.TextMessageReceived -= poller_TextMessageReceived;
                    poller.RawData -= new EventHandler<RawDataEventArgs>(poller_RawData);
                }

                poller = value;

                if (poller != null)
                {
                    poller.LoginAccepted += poller_LoginAccepted;
                    poller.CallReleased += poller_CallReleased;
                    poller.KeyPressed += poller_KeyPressed;
                    poller.ConnectionBroken += poller_ConnectionBroken;
                    poller.CallConnected += poller_CallConnected;
                    poller.MessageProcessed += poller_MessageProcessed;
                    poller.TextMessageReceived += poller_TextMessageReceived;
                    poller.RawData += new EventHandler<RawDataEventArgs>(poller_RawData);
                }
            }
        }

        public MsfHandler(string host, int port, string user, string password)
        {

            this.host = host;
            this.port = port;

            this.user = user;
            this.password = password;

            textCalls = new List<ITextCall>();
            handlerWakeup = new AutoResetEvent(false);
        }

        /// <summary>
        /// Clears the stop flag so the handler can be restarted after Stop.
        /// </summary>
        public void Start()
        {
            handlerDisposed = false;

            handlerThread = new Thread(HandlerThread);
            handlerThread.Start();
        }

        /// <summary>
        /// Requires an earlier Start, because it joins handlerThread; it blocks until the current
        /// pass and the channel teardown have finished.
        /// </summary>
        public void Stop()
        {
            // Signal the handler thread to stop next time it wakes
            handlerDisposed = true;

            // Wake the handler thread so it actually sees the "stop" request and dies properly
            handlerWakeup.Set();

            // Wait for the thread to terminate (which will also close the sockets)
            handlerThread.Join();
        }

        /// <summary>
        /// Can be called from any thread: the add happens under the list lock, and the signal lets
        /// the loop pick the call up without waiting for the one-second timeout.
        /// </summary>
        public void EnqueueTextCall(ITextCall textCall)
        {
            lock (textCalls)
            {
                textCalls.Add(textCall);
                handlerWakeup.Set();
            }
        }

        private void HandlerThread()
        {
            // This loop is run each time we connect or re-connect
            do
            {
                // Only SocketException is caught; it marks the connection broken so the outer loop
                // retries after a second. Other exceptions pass through the finally block and end
                // the thread.
                try
                {
                    // Attempt to connect to the Stream Message Switch
                    TcpClient tcpClient = new TcpClient(host, port);

                    // Get the stream we'll use for communications
                    Stream stream = tcpClient.GetStream();

                    // Start the commander
                    Commander = new MsfChannelHandler(stream, user, password, encoding);
                    // Calls are not set up yet; that waits until IsConnected becomes true through
                    // the commander's session event.
                    Commander.Start();

                    // Okay, we're connected and ready to go
                    connectionBroken = false;

                    do
                    {
                        // Wait for a wake-up..
                        handlerWakeup.WaitOne(1000, false);

                        // Build a list of positively broken calls that should be removed from textCalls
                        List<ITextCall> brokenTextCalls = new List<ITextCall>();

                        // Get a copy of the queue that we then can iterate without a lock - which means that messages can be set as we iterate
                        List<ITextCall> textCallsCopy;

                        lock (textCalls)
                        {
                            // Create copy for iteration without lock
                            textCallsCopy = new List<ITextCall>(textCalls);
                        }

                        // Handle call establishing
                        foreach (ITextCall textCall in textCallsCopy)
                        {
                            // Not yet initiated: the call is either expired or, once the handler
                            // is connected, set up.
                            if (!textCall.IsInitiated)
                            {
                                try
                                {
                                    if (textCall.HasExpired())
                                    {
                                        // If OnExpiring returns true, the call is kept and checked
                                        // again on the next pass; false makes it expire and be
                                        // removed.
                                        if (!textCall.OnExpiring())
                                        {
                                            textCall.OnExpired();
                                            brokenTextCalls.Add(textCall);
                                        }
                                    }
                                    else if (IsConnected)
                                    {
                                        // A call is set up only once login, init and listen
                                        // are done, so the setup's reply carries its reference.
                                        textCall.OnInit();

                                        // Setup runs on another thread so that a slow OnSetup does
                                        // not hold up this loop.
                                        AsyncHelper.FireAndForget(new InitiateCallDelegate(InitiateCall), new object[] { textCall });
                                    }
                                }
                                catch (Exception)
                                {
                                    // Any exception from the call's own callbacks removes and
                                    // disposes the call.
                                    brokenTextCalls.Add(textCall);
                                }
                            }
                            else
                            {
                                // Initiated calls are only checked here for closing or expiry;
                                // their other events arrive through the poller handlers.
                                if (textCall.IsClosed)
                                {
                                    brokenTextCalls.Add(textCall);
                                }
                                else
                                {
                                    try
                                    {
                                        if (textCall.HasExpired())
                                        {
                                            // Test if we should close the call
                                            if (!textCall.OnExpiring())
                                            {
                                                textCall.OnExpired();
                                                brokenTextCalls.Add(textCall);
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        brokenTextCalls.Add(textCall);
                                    }
                                }
                            }
                        }

                        // Remove all broken
                        lock (textCalls)
                        {
                            foreach (ITextCall callToRemove in brokenTextCalls)
                            {
                                // Removal happens under the lock and before OnDisposed, so
                                // FindCallByReference no longer finds a call while it is being
                                // disposed.
                                if (textCalls.Contains(callToRemove))
                                    textCalls.Remove(callToRemove);
                            }
                        }

                        // Dispose all disposed
                        foreach (ITextCall textCall in brokenTextCalls)
                        {
                            try
                            {
                                // A failing OnDisposed cannot stop the loop or keep the remaining
                                // calls from being disposed.
                                textCall.OnDisposed();
                            }
                            catch (Exception)
                            {
                                // Cheerfully ignore it!
                            }
                        }
                    } while (!handlerDisposed && !connectionBroken);
                }
                catch (SocketException)
                {
                    // Okay, we couldn't connect.. go back to sleep for a while and try again
                    connectionBroken = true;
                }
                finally
                {
                    // Runs after every connection attempt, successful or not, so the next pass
                    // starts with no channels and no stale handlers.
                    if (Commander != null)
                    {
                        Commander.Stop();
                        Commander = null;
                    }
                    if (Poller != null)
                    {
                        Poller.Stop();
                        Poller = null;
                    }
                }

                // After Stop this block is skipped, so Disconnected is not raised and IsConnected
                // keeps its value.
                if (!handlerDisposed && connectionBroken)
                {
                    Debug.WriteLine("Connection broken!");

                    if (IsConnected)
                    {
                        // Broadcast the broken connection
                        IsConnected = false;
                        OnDisconnected();
                    }

                    // Wait a while..
                    Thread.Sleep(1000);
                }
            } while (!handlerDisposed);
        }

        /// <summary>
        /// Raw data from both channels is re-raised with this handler as sender, so subscribers
        /// cannot tell which channel it came from.
        /// </summary>
        private void commander_RawData(object sender, RawDataEventArgs e)
        {
            OnRawData(e);
        }


        /// <summary>
        /// Runs on the fire-and-forget thread, and Commander is read at that point rather than when
        /// the call was scheduled.
        /// </summary>
        private void InitiateCall(ITextCall call)
        {
            call.OnSetup(Commander);
        }

        private void commander_ConnectionBroken(object sender, EventArgs e)
        {
            // Signal that we should reconnect (and the other thread will kill off the poller)
            connectionBroken = true;
            // Only sets the flag and wakes the loop; the teardown itself runs on the handler
            // thread.
            handlerWakeup.Set();
        }

        private void commander_CallCreated(object sender, CallSetupEventArgs e)
        {

        }

        /// <summary>
        /// Both requests go out on the command channel directly from the login event, init before
        /// listen.
        /// </summary>
        private void commander_LoginAccepted(object sender, EventArgs e)
        {
            // Perform a init and a listen request
            Commander.WriteMessage(new Msf(Msf.Init));
            Commander.WriteMessage(new Msf(Msf.Listen));
        }

        /// <summary>
        /// Opens a second connection to the same host and port, logging in with the same
        /// credentials, for polling.
        /// </summary>
        private void commander_SessionCreated(object sender, SessionCreatedEventArgs e)
        {
            try
            {
                // Attempt to connect to the Stream Message Switch
                TcpClient tcpClient = new TcpClient(host, port);

                // Get the stream we'll use for communications
                Stream stream = tcpClient.GetStream();

                // Stored before the poller starts, because the poller's login handler sends it in
                // the first poll.
                sessionId = e.Id;

                // Start the poller
                Poller = new MsfChannelHandler(stream, user, password, encoding);
                Poller.Start();

                // Broadcast that we've connected
                if (!IsConnected)
                {
                    IsConnected = true;
                    OnConnected();
                }
            }
            catch (Exception)
            {
                // Signal that we should reconnect (and the other thread will kill off the poller)
                connectionBroken = true;
                // Any failure here, including a refused second connection, leads to a full
                // reconnect of both channels.
                handlerWakeup.Set();
            }
        }

        private void poller_RawData(object sender, RawDataEventArgs e)
        {
            OnRawData(e);
        }

        /// <summary>
        /// The event is passed on with the poller as sender, not this handler.
        /// </summary>
        private void poller_TextMessageReceived(object sender, TextMessageReceivedEventArgs e)
        {
            if (TextMessageReceived != null)
            {
                TextMessageReceived(sender, e);
            }
        }

        private void poller_MessageProcessed(object sender, EventArgs e)
        {
            // As soon as we can - plan to re-poll
            Debug.WriteLine("***POLL");
            // Each processed message on the poller is answered with a new poll, so polling goes on
            // for as long as messages keep being processed.
            poller.WriteMessage(new Msf(Msf.Poll, sessionId));
        }

        private void poller_CallConnected(object sender, CallSetupEventArgs e)
        {
            ITextCall call = FindCallByReference(e.Cr);

            if (call != null)
            {
                try
                {
                    call.OnConnected();
                }
                catch (Exception)
                {

                }
            }
        }

        private void poller_ConnectionBroken(object sender, EventArgs e)
        {
            // Signal that we should reconnect
            connectionBroken = true;
            handlerWakeup.Set();
        }

        private void poller_KeyPressed(object sender, KeyPressedEventArgs e)
        {
            ITextCall call = FindCallByReference(e.Cr);

            if (call != null)
            {
                try
                {
                    call.OnKeyPressed(e.Key);
                }
                catch (Exception)
                {

                }
            }
        }

        private void poller_CallReleased(object sender, CallSetupEventArgs e)
        {
            ITextCall call = FindCallByReference(e.Cr);

            if (call != null)
            {
                try
                {
                    call.OnReleased(e.Reason);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Returns null for a null or empty reference or when nothing matches. SingleOrDefault
        /// throws InvalidOperationException if two queued calls share a reference, and the poller
        /// handlers' try blocks do not cover this call.
        /// </summary>
        private ITextCall FindCallByReference(string reference)
        {
            // Ignore searching for "no reference" calls
            if (String.IsNullOrEmpty(reference))
                return null;

            lock (textCalls)
            {
                return (from call in textCalls
                        where call.CallReference == reference
                        select call).SingleOrDefault();
            }
        }

        /// <summary>
        /// First poll on the new poller, using the session id from the commander's session event.
        /// </summary>
        private void poller_LoginAccepted(object sender, EventArgs e)
        {
            // Schedule a poll for the poller..
            poller.WriteMessage(new Msf(Msf.Poll, sessionId));
        }

        public event EventHandler<EventArgs> Connected;

        /// <summary>
        /// Raised from the commander's session handler when the handler becomes connected.
        /// </summary>
        protected void OnConnected()
        {
            if (Connected != null)
            {
                Connected(this, new EventArgs());
            }
        }

        public event EventHandler<EventArgs> Disconnected;

        /// <summary>
        /// Raised on the handler thread after a broken connection, at most once per connected
        /// period.
        /// </summary>
        protected void OnDisconnected()
        {
            if (Disconnected != null)
            {
                Disconnected(this, new EventArgs());
            }
        }

        public event EventHandler<TextMessageReceivedEventArgs> TextMessageReceived;

        public event EventHandler<RawDataEventArgs> RawData;

        protected void OnRawData(RawDataEventArgs e)
        {
            if (RawData != null)
            {
                RawData(this, e);
            }
        }
}
}
