/*
 * Carries one asynchronous operation's state for the IAsyncResult pattern; Complete records any
 * error, marks it done, signals the wait handle and runs the callback. The handle starts unset and
 * stays set afterwards, so later waits return at once.
 */
using System;
using System.Threading;

/// <exclude />
internal class AsyncResult : IAsyncResult
{
  private object asyncState;
  private AsyncCallback callback;
  private bool completedSynchronously;
  private bool isCompleted;
  private Exception exception;
  private ManualResetEvent waitHandle;
  public AsyncResult(AsyncCallback callback, object state)
  {
    this.callback = callback;
    asyncState = state;
    waitHandle = new ManualResetEvent(false);
  }


  public object AsyncState
  {
    get
    {
      var result = asyncState;

      return result;
    }
  }


  public ManualResetEvent GetWaitHandle()
  {
    return waitHandle;
  }

  WaitHandle IAsyncResult.AsyncWaitHandle
  {
    get
    {
      return waitHandle;
    }
  }

  public bool CompletedSynchronously
  {
    get
    {
      return completedSynchronously;
    }
  }

  protected internal void SetCompletedSynchronously(bool value)
  {
    completedSynchronously = value;
  }

  public bool IsCompleted
  {
    get
    {
      return isCompleted;
    }
  }

  protected internal void SetIsCompleted(bool value)
  {
    isCompleted = value;
  }

  public Exception GetException()
  {
    return exception;
  }

  public void Complete()
  {
    Complete(exception);
  }

  public void Complete(Exception error)
  {
    exception = error;
    isCompleted = true;
    // The flag and handle are set before the callback runs on the completing thread, so the
    // callback already sees completion.
    waitHandle.Set();
    if (callback != null)
    {
      callback(this);
    }
  }
}
