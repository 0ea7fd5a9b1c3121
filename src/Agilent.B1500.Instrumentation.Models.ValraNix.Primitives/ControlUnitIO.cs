/*
 * Serializes reads and writes to one instrument over an IDeviceIO behind a Mutex, waits for the
 * MAV status bit before each public read, and can hold outgoing commands in a queue until they are
 * flushed. Construction queries the line frequency, hooks service requests and presets the status
 * enables, so the flagged errors raise a service request. Every status byte, whether polled in
 * PollForMav or pushed through SrqAsserted, goes through DispatchSrq. DispatchSrq sets or clears
 * the MAV event and starts a pool task that raises ErrorOccurred on ESB, and ErrorUnhandled when
 * nobody else subscribed. Reads and queries swap io.Timeout and io.ListSeparator only for the call
 * and restore them in finally blocks.
 */
using System;
using System.Collections;
using System.Threading;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.ValraNix.Intrinsics;

namespace Agilent.B1500.Instrumentation.Models.ValraNix.Primitives
{
    public class ControlUnitIO : IControlUnitIO
    {
        /// <summary>
        /// Milliseconds, matching PollForMav's TimeSpan.FromMilliseconds. It is the io.Timeout used
        /// during Preset and QueryLineFrequency, and the read timeout for each SystErrQ reply in
        /// ClearError.
        /// </summary>
        public const int DefaultErrorQueryTimeout = 10000;
        
        public ControlUnitIO( IDeviceIO io )
        {
            if( null == io )
            {
                throw new ArgumentNullException();
            }
            
            this.io = io;
            
            this.ioMutex = new Mutex();
            this.srq = new Queue();
            this.srqNoticeLock = new Object();
            this.mav = new ManualResetEvent( false );
            // Each event starts with a do-nothing handler, so the invocation lists read by
            // NotifyError and NotifyErrorUnhandled are never null and a list of length one means
            // no outside subscriber.
            this.errorOccurred = new EventHandler( ErrorFallback );
            this.errorUnhandled = new EventHandler( ErrorHandlingFallback );
            
            this.commandQueue = new CommandCollection();
            // The queue starts closed, so Enqueue writes straight through until OpenQueue is
            // called.
            this.queueState = QueueState.Closing;
            
            try
            {
                // Runs before SrqAsserted is hooked and talks to io directly, without the mutex or
                // MAV polling. If it throws, the two wait handles are closed before the exception
                // is rethrown.
                this.systLfrQR = QueryLineFrequency( this.io );
            }
            catch( Exception exception )
            {
                this.mav.Close();
                this.ioMutex.Close();
                throw exception;
            }
            
            // Hooked before Preset so a service request raised while the enables are written is
            // already dispatched; the failure path below unhooks it again.
            this.io.SrqAsserted +=new SrqEventHandler( HandleSrq );
            
            try
            {
                Preset( this.io );
            }
            catch( Exception exception )
            {
                this.io.SrqAsserted -=new SrqEventHandler( HandleSrq );
                this.mav.Close();
                this.ioMutex.Close();
                throw exception;
            }
        }
        
        public event EventHandler ErrorOccurred
        {
            add
            {
                lock( this )
                {
                    this.errorOccurred += value;
                }
            }
            
            remove
            {
                lock( this )
                {
                    this.errorOccurred -= value;
                }
            }
        }
        
        public event EventHandler ErrorUnhandled
        {
            add
            {
                lock( this )
                {
                    this.errorUnhandled += value;
                }
            }
            
            remove
            {
                lock( this )
                {
                    this.errorUnhandled -= value;
                }
            }
        }
        
        public SystLfr.Frequencies LineFrequency
        {
            // Falls back to 50 Hz only when systLfrQR is null; otherwise it reports the frequency
            // read in the constructor.
            get { return this.systLfrQR != null ? this.systLfrQR.Frequency : SystLfr.Frequencies.F50Hz; }
        }
        
        public void Close()
        {
            // Unhooked first so no new service request reaches DispatchSrq after the MAV event is
            // closed; Close takes no mutex and closes io last.
            this.io.SrqAsserted -=new SrqEventHandler( HandleSrq );
            this.mav.Close();

            this.ioMutex.Close();

            this.io.Close();
        }
        
        
        public void AssertOnline()
        {
            // Dummy
        }
        
        public void Clear()
        {
            // One mutex hold covers the device clear and the Preset that follows, so another
            // caller's command cannot land between them.
            this.ioMutex.WaitOne();
            
            try
            {
                this.io.Clear();
                Preset( this.io );
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public void Reset()
        {
            this.ioMutex.WaitOne();
            
            try
            {
                try
                {
                    // The one-second wait happens while the mutex is already held, so every other
                    // caller is blocked for it too.
                    Thread.Sleep( TimeSpan.FromSeconds( 1 ) );
                    Write( new Rst().ToCommandString() );
                }
                finally
                {
                    // In a finally, so the enables are written again even when the Rst write
                    // throws; the mutex is released only after that.
                    Preset( this.io );
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public void ClearBuffer()
        {
            this.ioMutex.WaitOne();
            
            try
            {
                // Pending input is discarded on the io side before Bc is sent, both within one
                // mutex hold.
                this.io.ClearReadBuffer();
                Write( bc.ToCommandString() );
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public void ClearError()
        {
            this.ioMutex.WaitOne();
            
            try
            {
                // Repeats until a reply with code 0 comes back; only then is Cls sent.
                for( ; ; )
                {
                    Write( systErrQ );
                    
                    // ReadCsvAsStringArray takes ioMutex again, which works because a Mutex is
                    // reentrant for the thread that owns it. Each reply waits for MAV for up to
                    // DefaultErrorQueryTimeout.
                    SystErrQR systErrQR = SystErrQR.Parse( ReadCsvAsStringArray( DefaultErrorQueryTimeout ) );
                    if( 0 == systErrQR.Code )
                    {
                        break;
                    }
                }
                
                Write( new Cls().ToCommandString() );
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public bool WaitForIssue( TimeSpan timeout )
        {
            throw new NotSupportedException( "TBI: To Be Implemented" );
        }
        
        public void WriteAb()
        {
            this.ioMutex.WaitOne();
            
            try
            {
                Write( ab.ToCommandString() );
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public void ThrowPseudoTimeoutException()
        {
            // Goes straight to io without taking the mutex or changing io.Timeout.
            this.io.ThrowTimeoutException();
        }
    
        public void Write( ICommand command )
        {
            this.ioMutex.WaitOne();
            
            try
            {
                // Any NullReferenceException raised here is reported as ArgumentNullException,
                // whether it comes from a null command or from inside ToCommandString.
                Write( command.ToCommandString() );
            }
            catch( NullReferenceException )
            {
                throw new ArgumentNullException();
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public void Write( ICommand command, int timeout )
        {
            this.ioMutex.WaitOne();
            
            try
            {
                // Same as Write(ICommand), except the given timeout replaces the 0 used by
                // Write(string).
                Write( command.ToCommandString(), timeout );
            }
            catch( NullReferenceException )
            {
                throw new ArgumentNullException();
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public void ResetQueue()
        {
            this.ioMutex.WaitOne();
            
            try
            {
                // Queued commands are dropped unsent and Enqueue goes back to direct writes.
                this.commandQueue.Clear();
                this.queueState = QueueState.Closing;
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public void OpenQueue()
        {
            this.ioMutex.WaitOne();
            
            try
            {
                // Anything still queued is discarded before collecting starts.
                this.commandQueue.Clear();
                this.queueState = QueueState.Opening;
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public void CloseQueue()
        {
            this.ioMutex.WaitOne();
            
            try
            {
                // Only switches Enqueue back to direct writes. Commands already queued stay until
                // FlushQueue, OpenQueue or ResetQueue.
                this.queueState = QueueState.Closing;
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public void FlushQueue()
        {
            this.ioMutex.WaitOne();
            
            try
            {
                // With an empty queue nothing is sent and the state is left unchanged. Example:
                // after OpenQueue, three Enqueue calls and CloseQueue, the three commands go out
                // in insertion order and the next Enqueue is queued again.
                if( 0 != this.commandQueue.Count )
                {
                    for( int index = 0; index < this.commandQueue.Count; ++index )
                    {
                        Write( this.commandQueue[index].ToCommandString() );
                    }
    
                    // Reached only when every write succeeded. If a write throws, all commands
                    // stay queued, including those already sent. The queue is reopened even if
                    // CloseQueue was called.
                    this.commandQueue.Clear();
                    this.queueState = QueueState.Opening;
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        /// <summary>
        /// Returns false when the command was written at once because the queue is closed, and true
        /// when it was stored for FlushQueue. A null command throws before either.
        /// </summary>
        public bool Enqueue( ICommand command )
        {
            this.ioMutex.WaitOne();
            
            try
            {
                if( null == command )
                {
                    throw new ArgumentNullException();
                }
    
                if( QueueState.Closing == this.queueState )
                {
                    Write( command.ToCommandString() );
                    return false;
                }
    
                this.commandQueue.Add( command );
                return true;
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public int ReadAsInt()
        {
            this.ioMutex.WaitOne();
            
            try
            {
                // Each read first waits in PollForMav, here with the current io.Timeout. The
                // timeout overloads also apply their value to io.Timeout for the read itself and
                // restore the old value in finally.
                PollForMav( this.io.Timeout );
                return this.io.ReadAsInt();
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public int ReadAsInt( int timeout )
        {
            this.ioMutex.WaitOne();
            
            try
            {
                PollForMav( timeout );
                
                int old = this.io.Timeout;
                try
                {
                    this.io.Timeout = timeout;
                    return this.io.ReadAsInt();
                }
                finally
                {
                    this.io.Timeout = old;
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public string ReadAsString()
        {
            this.ioMutex.WaitOne();
            
            try
            {
                PollForMav( this.io.Timeout );
                return this.io.ReadAsString();
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public string ReadAsString( int timeout )
        {
            this.ioMutex.WaitOne();
            
            try
            {
                PollForMav( timeout );
                
                int old = this.io.Timeout;
                try
                {
                    this.io.Timeout = timeout;
                    return this.io.ReadAsString();
                }
                finally
                {
                    this.io.Timeout = old;
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public String[] ReadCsvAsStringArray()
        {
            this.ioMutex.WaitOne();
            
            try
            {
                PollForMav( this.io.Timeout );
                
                // Saved so other readers keep their own separator; it is restored even when the
                // read throws.
                string listSeparator = this.io.ListSeparator;
                try
                {
                    this.io.ListSeparator = ",";
                    return this.io.ReadListAsStringArray();
                }
                finally
                {
                    this.io.ListSeparator = listSeparator;
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public String[] ReadCsvAsStringArray( int timeout )
        {
            this.ioMutex.WaitOne();
            
            try
            {
                PollForMav( timeout );
                
                int old = this.io.Timeout;
                string listSeparator = this.io.ListSeparator;
                try
                {
                    this.io.Timeout = timeout;
                    this.io.ListSeparator = ",";
    
                    return this.io.ReadListAsStringArray();
                }
                finally
                {
                    this.io.ListSeparator = listSeparator;
                    this.io.Timeout = old;
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public string[] ReadSsvAsStringArray()
        {
            this.ioMutex.WaitOne();
            
            try
            {
                PollForMav( this.io.Timeout );
                
                string listSeparator = this.io.ListSeparator;
                try
                {
                    // Same as the CSV readers except the reply is split on semicolons.
                    this.io.ListSeparator = ";";
                    return this.io.ReadListAsStringArray();
                }
                finally
                {
                    this.io.ListSeparator = listSeparator;
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public string[] ReadSsvAsStringArray( int timeout )
        {
            this.ioMutex.WaitOne();
            
            try
            {
                PollForMav( timeout );
                
                int old = this.io.Timeout;
                string listSeparator = this.io.ListSeparator;
                try
                {
                    this.io.Timeout = timeout;
                    this.io.ListSeparator = ";";
    
                    return this.io.ReadListAsStringArray();
                }
                finally
                {
                    this.io.ListSeparator = listSeparator;
                    this.io.Timeout = old;
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        /// <summary>
        /// Returns whatever io.ReadAsByteArray yields for count, without the six-byte length check
        /// done by ReadAsDataFmtXBin6B.
        /// </summary>
        [Obsolete( "DEPRECIATED: Use ReadAsDataFmtXBin6B( ... ) or Read( :DataFmtXBin6BCollection, ... ) instead of this." )]
        public byte[] ReadAsByteArray( int count )
        {
            this.ioMutex.WaitOne();
            
            try
            {
                PollForMav( this.io.Timeout );
                return this.io.ReadAsByteArray( count );
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        [Obsolete( "DEPRECIATED: Use ReadAsDataFmtXBin6B( ... ) or Read( :DataFmtXBin6BCollection, ... ) instead of this." )]
        public byte[] ReadAsByteArray( int count, int timeout )
        {
            this.ioMutex.WaitOne();
            
            try
            {
                PollForMav( timeout );
                
                int old = this.io.Timeout;
                try
                {
                    this.io.Timeout = timeout;
                    return this.io.ReadAsByteArray( count );
                }
                finally
                {
                    this.io.Timeout = old;
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public DataFmtXBin6B ReadAsDataFmtXBin6B()
        {
            this.ioMutex.WaitOne();
            
            try
            {
                PollForMav( this.io.Timeout );
                
                byte[] buffer = this.io.ReadAsByteArray( 6 );
                // A reply shorter than six bytes yields DataFmtXBin6B.Empty instead of a partial
                // record.
                return buffer.Length < 6 ? DataFmtXBin6B.Empty : new DataFmtXBin6B( buffer );
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public DataFmtXBin6B ReadAsDataFmtXBin6B( int timeout )
        {
            this.ioMutex.WaitOne();
            
            try
            {
                PollForMav( timeout );

                int old = this.io.Timeout;
                try
                {
                    this.io.Timeout = timeout;

                    byte[] buffer = this.io.ReadAsByteArray( 6 );
                    return buffer.Length < 6 ? DataFmtXBin6B.Empty : new DataFmtXBin6B( buffer );
                }
                finally
                {
                    this.io.Timeout = old;
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        /// <summary>
        /// Appends up to count six-byte records to buffer, waiting for MAV before each one, and
        /// returns how many were added. Example: with count 5 and a four-byte third reply, two
        /// records are added and 2 is returned. A count of 0 returns 0 without reading. Arguments
        /// are checked before the mutex is taken.
        /// </summary>
        public int Read( DataFmtXBin6BCollection buffer, int count )
        {
            if( null == buffer )
            {
                throw new ArgumentNullException();
            }
            
            if( count < 0 )
            {
                throw new ArgumentOutOfRangeException();
            }
            
            this.ioMutex.WaitOne();

            try
            {
                for( int index = 0; index < count; ++index )
                {
                    PollForMav( this.io.Timeout );
                    
                    byte[] recordBytes = this.io.ReadAsByteArray( 6 );
                    if (recordBytes.Length < 6)
                    {
                        return index;

                    }

                    buffer.Add( new DataFmtXBin6B( recordBytes ) );
                }
                
                return count;
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public int Read( DataFmtXBin6BCollection buffer, int count, int timeout )
        {
            if( null == buffer )
            {
                throw new ArgumentNullException();
            }
            
            if( count < 0 )
            {
                throw new ArgumentOutOfRangeException();
            }
            
            this.ioMutex.WaitOne();

            try
            {
                for( int index = 0; index < count; ++index )
                {
                    PollForMav( timeout );
                    
                    // Unlike the overload above, io.Timeout is swapped and restored around each
                    // record rather than once for the whole loop.
                    int old = this.io.Timeout;
                    try
                    {
                        this.io.Timeout = timeout;
                        byte[] recordBytes = this.io.ReadAsByteArray( 6 );
                        if (recordBytes.Length < 6)
                        {
                            return index;
                        }
                        
                        buffer.Add( new DataFmtXBin6B( recordBytes ) );
                    }
                    finally
                    {
                        this.io.Timeout = old;
                    }
                }
                
                return count;
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public int QueryAsInt( ICommand command, int readtimeout )
        {
            this.ioMutex.WaitOne();
            
            try
            {
                // The write, the MAV wait and the read all happen under one mutex hold, so another
                // thread's command cannot slip in between a query and its reply. A null command
                // throws NullReferenceException here.
                Write( command.ToCommandString() );
                PollForMav( readtimeout );
                
                int old = this.io.Timeout;
                try
                {
                    this.io.Timeout = readtimeout;
                    return this.io.ReadAsInt();
                }
                finally
                {
                    this.io.Timeout = old;
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public string QueryAsString( ICommand command, int readtimeout )
        {
            this.ioMutex.WaitOne();
            
            try
            {
                Write( command.ToCommandString() );
                PollForMav( readtimeout );
                
                int old = this.io.Timeout;
                try
                {
                    this.io.Timeout = readtimeout;
                    return this.io.ReadAsString();
                }
                finally
                {
                    this.io.Timeout = old;
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public string[] QueryCsvAsStringArray( ICommand command, int readtimeout )
        {
            this.ioMutex.WaitOne();
            
            try
            {
                Write( command.ToCommandString() );
                PollForMav( readtimeout );
                
                int old = this.io.Timeout;
                string listSeparator = this.io.ListSeparator;
                try
                {
                    this.io.Timeout = readtimeout;
                    this.io.ListSeparator = ",";
    
                    return this.io.ReadListAsStringArray();
                }
                finally
                {
                    this.io.ListSeparator = listSeparator;
                    this.io.Timeout = old;
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }            
        }
        
        private void Write( string value )
        {
            // Writes use a timeout of 0 unless a caller supplies one. io.Timeout is swapped only
            // for the write and restored in finally.
            Write( value, /*writetimeout*/0 );
        }
        
        private void Write( string value, int timeout )
        {
            int old = io.Timeout;
            io.Timeout = timeout;
            try
            {
                io.Write( value );
            }
            finally
            {
                io.Timeout = old;
            }
        }
        
        /// <summary>
        /// Waits on the MAV event with growing intervals, re-reading the status byte before each
        /// wait so the event follows the device even without a service request. elapsed adds the
        /// new interval, not the one just waited. Example: for timeout 10 the waits are 1, 2 and 4
        /// ms while elapsed goes 2, 6, 14, so the loop gives up after about 7 ms of waiting. A
        /// timeout of 0 still makes one check; a negative timeout skips the loop.
        /// </summary>
        private void PollForMav( int timeout )
        {
            TimeSpan interval = TimeSpan.FromMilliseconds( 1 );
            TimeSpan elapsed = TimeSpan.Zero;
            TimeSpan readtimeout = TimeSpan.FromMilliseconds( timeout );
        
            while( elapsed <= readtimeout )
            {
                DispatchSrq( new StatusByte( this.io.ReadStatusByte() ) );
                
                if( this.mav.WaitOne( interval, false ) )
                {
                    return;
                }
                
                // The intervals run 1, 2, 4, 8, 16, 32, 64 ms and then stay at 64, because 64 is
                // not below mavPollingMaxSpan.
                interval += interval < mavPollingMaxSpan ? interval : TimeSpan.Zero;
                elapsed += interval;
            }
            
            int old = this.io.Timeout;
            // The requested timeout is in io.Timeout while ThrowTimeoutException runs, and the old
            // value is restored as the exception leaves.
            this.io.Timeout = timeout;
            try
            {
                this.io.ThrowTimeoutException();
            }
            finally
            {
                this.io.Timeout = old;
            }
        
        }
        
        private void HandleSrq( Object sender, SrqEventArgs args )
        {
            // Service requests pushed by io take the same path as status bytes polled in
            // PollForMav.
            DispatchSrq( new StatusByte( args.StatusByte ) );
        }
        
        /// <summary>
        /// srq is only enqueued and dequeued, so its count is the number of notices started but not
        /// yet finished. EndSrqNotice removes one entry per finished task, and the catch removes
        /// the entry added here if setting the event or starting the task throws.
        /// </summary>
        private void DispatchSrq( StatusByte stb )
        {
            lock( this.srq )
            {
                this.srq.Enqueue( stb );
            }
            
            try
            {
                if( stb.Mav )
                {
                    this.mav.Set();
                }
                else
                {
                    // The event follows the latest status byte, so a set left by an earlier reply
                    // is cleared once a byte without MAV arrives.
                    this.mav.Reset();
                }
                
                SrqNotice srqNotice = new SrqNotice( NotifySrq );
                // NotifySrq runs on a pool task so the caller, including the SrqAsserted handler,
                // does not wait for error subscribers; EndSrqNotice runs after it whatever its
                // outcome.
                System.Threading.Tasks.Task.Factory.StartNew( state => ((SrqNotice)state)( stb ), srqNotice ).ContinueWith( task => EndSrqNotice( task ) );
            }
            catch
            {
                lock( this.srq )
                {
                    if( 0 < this.srq.Count ) this.srq.Dequeue();
                }
                
                throw;
            }
        }
        
        /// <summary>
        /// srqNoticeLock lets only one notice run at a time, though pool tasks may start in any
        /// order. Only a byte with the ESB bit leads to ErrorOccurred.
        /// </summary>
        private void NotifySrq( StatusByte stb )
        {
            lock( this.srqNoticeLock )
            {
                if( stb.Esb )
                {
                    NotifyError();
                }
            }
        }
        
        /// <summary>
        /// Waiting on the finished task observes and discards any exception from the notice. The
        /// finally removes one srq entry in every case.
        /// </summary>
        private void EndSrqNotice( IAsyncResult result )
        {
            
            try
            {
                ((System.Threading.Tasks.Task)result).Wait();
            }
            catch
            {
            }
            finally
            {
                lock( this.srq )
                {
                    if( 0 < this.srq.Count ) this.srq.Dequeue();
                }
            }
        }
        
        /// <summary>
        /// Calls each ErrorOccurred receiver from a snapshot of the list and ignores their
        /// exceptions, holding the same lock as the event accessors. A list of length one holds
        /// only ErrorFallback, so ErrorUnhandled is raised; with one added subscriber the length is
        /// two and it is not.
        /// </summary>
        private void NotifyError()
        {
            lock( this )
            {
                Delegate[] receivers = this.errorOccurred.GetInvocationList();
                foreach( EventHandler receiver in receivers )
                {
                    try
                    {
                        receiver( this, EventArgs.Empty );
                    }
                    catch
                    {
                    }
                }
            
                if( 1 < receivers.Length )
                {
                    return;
                }
                
                // NotifyErrorUnhandled takes lock(this) again, which a Monitor allows for the
                // thread already holding it.
                NotifyErrorUnhandled();
            }
        }
        
        private void NotifyErrorUnhandled()
        {
            lock( this )
            {
                Delegate[] receivers = this.errorUnhandled.GetInvocationList();
                foreach( EventHandler receiver in receivers )
                {
                    try
                    {
                        receiver( this, EventArgs.Empty );
                    }
                    catch
                    {
                    }
                }
            }
        }
        
        private delegate void SrqNotice( StatusByte stb );

        /// <summary>
        /// Values for queueState. The code only tests for equality with Closing.
        /// </summary>
        private class QueueState
        {
            public const int Opening = 100;
            public const int Closing = 256;
        }
        
        /// <summary>
        /// Sends Us, Cm with Automatic off, Sre with Esb enabled and Ese with Error, ParameterError
        /// and SyntaxError enabled, so those errors reach the status byte as ESB, which NotifySrq
        /// turns into ErrorOccurred. It is static and takes no mutex; Clear and Reset call it while
        /// holding ioMutex.
        /// </summary>
        private static void Preset( IDeviceIO io )
        {
            int old = io.Timeout;
            io.Timeout = DefaultErrorQueryTimeout;

            try
            {
                Us us = new Us();
                io.Write( us.ToCommandString() );

                Cm cm = new Cm();
                cm.Automatic = false;
                io.Write( cm.ToCommandString() );

                Sre sre = new Sre();
                sre.Enabling.Esb = true;
                io.Write( sre.ToCommandString() );

                Ese ese = new Ese();
                ese.Enabling.Error = true;
                ese.Enabling.ParameterError = true;
                ese.Enabling.SyntaxError = true;
                io.Write( ese.ToCommandString() );
            }
            finally
            {
                io.Timeout = old;
            }
        }
        
        /// <summary>
        /// Asks for the command set with CmdQ and sends Page when the reply is not the default set,
        /// before querying the line frequency. Both replies are read straight from io without MAV
        /// polling, with io.Timeout set to DefaultErrorQueryTimeout until the exchange ends.
        /// </summary>
        private static SystLfrQR QueryLineFrequency( IDeviceIO io )
        {
            int old = io.Timeout;
            io.Timeout = DefaultErrorQueryTimeout;
      
            try
            {
                CmdQ cmdQ = new CmdQ();
                io.Write( cmdQ.ToCommandString() );
                
                CmdQR cmdQR = CmdQR.Parse( io.ReadAsString() );
                if( default( CmdQR.CommandSets ) != cmdQR.CommandSet )
                {
                    Page page = new Page();
                    io.Write( page.ToCommandString() );
                }

                SystLfrQ systLfrQ = new SystLfrQ();
                io.Write( systLfrQ.ToCommandString() );

                return SystLfrQR.Parse( io.ReadAsString() );
            }
            finally
            {
                io.Timeout = old;
            }
        }
        
        /// <summary>
        /// Placeholder receivers that keep both event lists non-null; NotifyError relies on
        /// ErrorFallback being the one entry when nobody else subscribed.
        /// </summary>
        private static void ErrorFallback( Object sender, EventArgs args )
        {
            // Dummy.
        }
        
        private static void ErrorHandlingFallback( Object sender, EventArgs args )
        {
            // Dummy.
        }
        
        /// <summary>
        /// Upper bound for a single wait in PollForMav.
        /// </summary>
        private static readonly TimeSpan mavPollingMaxSpan = TimeSpan.FromMilliseconds( 64 );

        /// <summary>
        /// Shared by every instance and passed to the private writes in WriteAb, ClearBuffer and
        /// ClearError.
        /// </summary>
        private static readonly Ab ab = new Ab();
        private static readonly Bc bc = new Bc();

        private static readonly SystErrQ systErrQ = new SystErrQ();

        private IDeviceIO io;
        /// <summary>
        /// A Mutex rather than lock: it is reentrant for its owning thread, so public methods can
        /// call one another while holding it, and it must be released on the thread that took it.
        /// </summary>
        private Mutex ioMutex;

        /// <summary>
        /// Counts pending SRQ notices; access is guarded by locking the queue itself.
        /// </summary>
        private Queue srq;
        private object srqNoticeLock;

        /// <summary>
        /// Set by DispatchSrq when a status byte has MAV and cleared otherwise; PollForMav waits on
        /// it.
        /// </summary>
        private ManualResetEvent mav;

        private EventHandler errorOccurred;
        private EventHandler errorUnhandled;
        
        private SystLfrQR systLfrQR;

        private CommandCollection commandQueue;
        /// <summary>
        /// Either QueueState.Opening or QueueState.Closing; after construction it is read and
        /// written only under ioMutex.
        /// </summary>
        private int queueState;
    }
}
