/*
 * Runs one contacts operation on two managers, PC and HS, and merges their callbacks into a single
 * progress stream. Both sides report transfer counts, percentages, finish results and help
 * contexts into shared fields, and each progress and transfer update is done under a lock on the
 * instance. Counts are summed and percentages reduced to the lower one before forwarding to the
 * one IProgressNotification. When one side finishes with anything but Complete, the other manager
 * is cancelled. WaitForFinish blocks on _asyncResult and then reads OperationResult, which
 * combines both sides' results.
 */
using System;
using InternalDB.Interfaces;
using InternalDB;
using Melvinor.Devices;

namespace OBLENIA.Synchronization
{
    public class BaseContactsManagerAccessor
    {
        protected InternalDB.Interfaces.IContactsManager _managerPC;
        public InternalDB.Interfaces.IContactsManager ManagerPC
        {
            get { return _managerPC; }
        }

        protected InternalDB.Interfaces.IContactsManager _managerHS;
        public InternalDB.Interfaces.IContactsManager ManagerHS
        {
            get { return _managerHS; }
        }

        /// <summary>
        /// Last percentage each side reported; set to 100 when that side finishes so that
        /// TotalProgress then follows the other side only.
        /// </summary>
        protected float _progresPercentHS;
        protected float _progresPercentPC;

        /// <summary>
        /// Per-side transfer counters; CallOnContactTransfer sums them, so HS at 3 of 10 and PC at
        /// 5 of 20 is reported as 8 of 30.
        /// </summary>
        protected int _currentTransferHS;
        protected int _currentTransferPC;
        protected int _totalTransferHS;
        protected int _totalTransferPC;

        protected InternalDB.Interfaces.FinishResult _finishResultPC;
        protected InternalDB.Interfaces.FinishResult _finishResultHS;
        /// <summary>
        /// Error outranks Skiped, which outranks Complete, and a Canceled side also counts as
        /// Error. For example, PC Complete and HS Canceled gives Error, while PC Skiped and HS
        /// Complete gives Skiped.
        /// </summary>
        public InternalDB.Interfaces.FinishResult OperationResult
        {
            get
            {
                if (_finishResultPC == FinishResult.Canceled ||
                    _finishResultHS == FinishResult.Canceled ||
                    _finishResultHS == FinishResult.Error ||
                    _finishResultPC == FinishResult.Error)
                {
                    return FinishResult.Error;
                }
                else if (_finishResultPC == FinishResult.Skiped ||
                         _finishResultHS == FinishResult.Skiped)
                {
                    return FinishResult.Skiped;
                }
                else
                {
                    return FinishResult.Complete;
                }
            }
        }

        /// <summary>
        /// Holds the first non-Empty context passed to OnFinishHS or OnFinishPC; later contexts are
        /// ignored once one is stored.
        /// </summary>
        protected InternalDB.Interfaces.UserHelpContext _lastUserHelpContext;
        public InternalDB.Interfaces.UserHelpContext LastUserHelpContext
        {
            get { return _lastUserHelpContext; }
        }

        protected InternalDB.Interfaces.IProgressNotification _progress;

        protected void CallOnContactTransfer(InternalDB.Contact.ContactOperationType operation)
        {
            ProgressNotificationDelegated.
                CallOnContactTransfer(
                _progress,
                _currentTransferHS + _currentTransferPC,
                _totalTransferHS + _totalTransferPC,
                operation);
        }

        /// <summary>
        /// Replaces the HS counters and forwards the combined totals; the lock keeps a concurrent
        /// PC update from mixing in between the write and the sum.
        /// </summary>
        protected virtual void OnContactTranferHS(int current, int total,
            InternalDB.Contact.ContactOperationType operation)
        {
            lock (this)
            {
                _currentTransferHS = current;
                _totalTransferHS = total;
                CallOnContactTransfer(operation);
            }
        }

        protected void OnContactTranferPC(int current, int total,
            InternalDB.Contact.ContactOperationType operation)
        {
            lock (this)
            {
                _currentTransferPC = current;
                _totalTransferPC = total;
                CallOnContactTransfer(operation);
            }
        }

        /// <summary>
        /// Overall progress is the slower side. With HS at 40 and PC at 75 it reports 40.
        /// </summary>
        protected float TotalProgress()
        {
            return (_progresPercentHS < _progresPercentPC) ?
                _progresPercentHS : _progresPercentPC;
        }

        /// <summary>
        /// The lock makes the stored percentage and the reported minimum come from one consistent
        /// view of both fields.
        /// </summary>
        protected void OnProgressHS(float percent)
        {
            lock (this)
            {
                _progresPercentHS = percent;
                ProgressNotificationDelegated.CallOnProgress(_progress, TotalProgress());
            }
        }

        protected void OnProgressPC(float percent)
        {
            lock (this)
            {
                _progresPercentPC = percent;
                ProgressNotificationDelegated.CallOnProgress(_progress, TotalProgress());
            }
        }

        /// <summary>
        /// Marks HS done at 100 percent, keeps the help context only if none is stored yet, and
        /// reports progress. Any result other than Complete, including Skiped, then cancels the PC
        /// manager, and an exception thrown by Cancel is ignored.
        /// </summary>
        protected void OnFinishHS(InternalDB.Interfaces.FinishResult result,
            InternalDB.Interfaces.UserHelpContext context)
        {
            _finishResultHS = result;
            _progresPercentHS = 100;
            if (_lastUserHelpContext == UserHelpContext.Empty)
            {
                _lastUserHelpContext = context;
            }
            ProgressNotificationDelegated.CallOnProgress(_progress, TotalProgress());

            if (result != FinishResult.Complete)
            {
                //if an error occured on the other hand, abort the operation
                //no need to try anything else (by executing that)
                try { _managerPC.Cancel(); }
                catch (Exception){ }
            }
        }

        /// <summary>
        /// Mirror of OnFinishHS for the PC side: a PC result other than Complete cancels the HS
        /// manager.
        /// </summary>
        protected void OnFinishPC(InternalDB.Interfaces.FinishResult result,
            InternalDB.Interfaces.UserHelpContext context)
        {
            _finishResultPC = result;
            _progresPercentPC = 100;
            if (_lastUserHelpContext == UserHelpContext.Empty)
            {
                _lastUserHelpContext = context;
            }
            ProgressNotificationDelegated.CallOnProgress(_progress, TotalProgress());

            if (result != FinishResult.Complete)
            {
                //if an error occured on the other hand, abort the operation
                //no need to try anything else (by executing that)
                try { _managerHS.Cancel(); }
                catch (Exception) { }
            }

        }

        /// <summary>
        /// Passes a message straight through to the notification target, unchanged and without
        /// locking.
        /// </summary>
        protected void OnMessageForward(string message,
            InternalDB.Interfaces.MessageType type,
            InternalDB.Interfaces.UserHelpContext context)
        {
            ProgressNotificationDelegated.
                CallOnMessage(_progress, message, type, context);
        }
        /// <summary>
        /// The managers, _progress and _asyncResult are protected and are not assigned in this
        /// class. If _asyncResult is still null, WaitForFinish returns Canceled at once without
        /// waiting.
        /// </summary>
        protected System.IAsyncResult _asyncResult;
        /// <summary>
        /// Blocks the caller until the asynchronous operation signals its wait handle, then returns
        /// the combined result of both sides.
        /// </summary>
        public InternalDB.Interfaces.FinishResult WaitForFinish()
        {
            if (_asyncResult != null)
            {
                _asyncResult.AsyncWaitHandle.WaitOne();
                return OperationResult;
            }
            return FinishResult.Canceled;
        }

        /// <summary>
        /// Cancels whichever managers are set; exceptions from Cancel are not caught here.
        /// </summary>
        public void Cancel()
        {
            if (_managerPC != null)
            {
                _managerPC.Cancel();
            }
            if (_managerHS != null)
            {
                _managerHS.Cancel();
            }
        }

    }
}
