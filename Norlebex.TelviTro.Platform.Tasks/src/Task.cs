#region using statements

using System;
using System.Threading;
using System.Windows.Forms;

#endregion

namespace Norlebex.TelviTro.Platform.Tasks
{
  /// <summary>
  /// Represents a task.
  /// </summary>
  public abstract class Task
  {
    #region types

    /// <summary>
    /// Represents a task status.
    /// </summary>
    public enum TaskStatus
    {
      /// <summary>
      /// A task starts as Pending and moves to Running on Start. It ends as Completed, Error or
      /// Aborted, and Reset returns it to Pending.
      /// </summary>
      Pending,
      Running,
      Completed,
      Warning,
      Error,
      Aborted
    }

    /// <summary>
    /// Represents a control information.
    /// </summary>
    public class ControlInfo
    {
      #region members

      private int priority;
      private Control control;

      #endregion

      #region constructors

      ///<summary>
      ///Instance constructor.
      ///</summary>
      public ControlInfo(Control control = null, int priority = 0)
      {
        this.control = control;
        this.priority = priority;
      }

      #endregion

      #region properties

      /// <summary>
      /// Gets the priority of the embedded GUI control. GUI control with a lower
      /// priority are shown at the top.
      /// </summary>
      public int Priority
      {
        get { return priority; }
      }

      /// <summary>
      /// Gets the GUI control.
      /// </summary>
      public Control Control
      {
        get { return control; }
      }

      #endregion
    }

    /// <summary>
    /// Flags: All is the union of both modes, so a filter can test membership with a bitwise AND.
    /// </summary>
    [Flags]
    public enum TaskMode
    {
      EmbeddedFirmware = 0x01,
      Production       = 0x02,
      All              = 0x03
    }

    #endregion

    #region members

    /// <summary>
    /// This defaults to Pending, the first enum member, so a new task can be started without
    /// calling Reset.
    /// </summary>
    private TaskStatus status;
    private string name;
    private ITaskEnvironment env;
    private ITaskEnvironmentWithGUI envWithGUI;
    private string instruction;

    #endregion

    #region constructors

    ///<summary>
    ///Instance constructor.
    ///</summary>
    protected Task(string name, ITaskEnvironment env)
      : this(name, env, null)
    {
    }

    ///<summary>
    ///Instance constructor.
    ///</summary>
    protected Task(string name, ITaskEnvironment env, string instruction)
    {
      this.name = name;
      // Only env is set here and envWithGUI stays null. Subclasses test EnvWithGUI for null to
      // choose their branch.
      this.env = env;
      this.instruction = instruction;
    }

    ///<summary>
    ///Instance constructor.
    ///</summary>
    protected Task(string name, ITaskEnvironmentWithGUI env)
      : this(name, env, null)
    {
    }

    ///<summary>
    ///Instance constructor.
    ///</summary>
    protected Task(string name, ITaskEnvironmentWithGUI env, string instruction)
    {
      this.name = name;
      // Only envWithGUI is set here and env stays null.
      this.envWithGUI = env;
      this.instruction = instruction;
    }
    #endregion

    #region properties

    /// <summary>
    /// Gets the task status.
    /// </summary>
    public TaskStatus Status
    {
      get { return status; }
      // Every assignment raises StatusChanged on the calling thread. For the threaded tasks that
      // is the worker thread, not the UI thread.
      protected set
      {
        status = value;
        OnStatusChanged();
      }
    }

    /// <summary>
    /// Gets a value that indicates for which software mode the task works.
    /// </summary>
    public virtual TaskMode Mode
    {
      get { return TaskMode.All; }
    }

    /// <summary>
    /// Gets the task name.
    /// </summary>
    public string Name
    {
      get { return name; }
    }

    /// <summary>
    /// Gets the task status as a string.
    /// </summary>
    public virtual string StatusString
    {
      get { return Name; }
    }

    /// <summary>
    /// Gets an instruction, that describes the current status.
    /// </summary>
    public virtual string Instruction
    {
      get { return instruction; }
    }

    /// <summary>
    /// Gets an a control to embed in a host control.
    /// </summary>
    public virtual ControlInfo Control
    {
      get { return null; }
    }

    protected ITaskEnvironmentWithGUI EnvWithGUI
    {
      get { return envWithGUI; }
    }

    protected ITaskEnvironment Env
    {
      get { return env; }
    }

    #endregion

    #region task methods

    /// <summary>
    /// Initializes the task.
    /// </summary>
    public bool Init()
    {
      // Init is allowed only from Pending.
      if (!IsPending()) return false;

      return OnInit();
    }

    /// <summary>
    /// Deinitializes the task.
    /// </summary>
    public bool DeInit()
    {
      // DeInit is refused while running, and Warning also counts as running.
      if (IsRunning()) return false;

      return OnDeInit();
    }

    /// <summary>
    /// Starts or restarts the task.
    /// </summary>
    public bool Start()
    {
      if (!IsPending()) return false;

      // Status becomes Running before OnStart. A task that finishes quickly on its thread
      // therefore still leaves its final status last.
      Status = TaskStatus.Running;
      OnStart();
      return true;
    }

    /// <summary>
    /// Aborts, stops the task.
    /// </summary>
    public bool Abort()
    {
      if (!IsRunning()) return false;

      // The default OnAbort returns false. Unless a subclass overrides it, Abort fails and the
      // status is left unchanged.
      if (!OnAbort()) return false;

      Status = TaskStatus.Aborted;
      return true;
    }

    /// <summary>
    /// Resets the task.
    /// </summary>
    public bool Reset()
    {
      if (IsRunning()) return false;

      // An already pending task returns true without calling OnReset.
      if (IsPending()) return true;

      // OnReset runs before the status returns to Pending, so subclass state is cleared before
      // listeners see Pending.
      OnReset();
      Status = TaskStatus.Pending;
      return true;
    }

    /// <summary>
    /// Takes action when Init() is called.
    /// </summary>
    protected virtual bool OnInit()
    {
      return true;
    }

    /// <summary>
    /// Takes action when DeInit() is called.
    /// </summary>
    protected virtual bool OnDeInit()
    {
      return true;
    }

    /// <summary>
    /// Takes actions when the task should start.
    /// </summary>
    protected abstract void OnStart();

    /// <summary>
    /// Wraps the work that a task runs on a thread of its own, so that an exception thrown there,
    /// such as a device I/O error, ends the task with Error instead of ending the process.
    /// </summary>
    protected ThreadStart ErrorOnException(ThreadStart run)
    {
      return () =>
      {
        try
        {
          run();
        }
        catch (Exception)
        {
          Status = TaskStatus.Error;
        }
      };
    }

    /// <summary>
    /// Takes actions when the task should reset.
    /// </summary>
    protected virtual void OnReset()
    {
    }

    /// <summary>
    /// Takes actions when the task should stop.
    /// </summary>
    protected virtual bool OnAbort()
    {
      return false;
    }

    /// <summary>
    /// Check whether the task is running.
    /// </summary>
    protected bool IsRunning()
    {
      // Warning counts as running, so Start, Reset and DeInit all refuse while a task is in
      // Warning.
      return status == TaskStatus.Running || status == TaskStatus.Warning;
    }

    /// <summary>
    /// Check whether the task is pending, i.e. not running and not done.
    /// </summary>
    protected bool IsPending()
    {
      return status == TaskStatus.Pending;
    }

    /// <summary>
    /// Check whether the task is done, i.e. not pending and not running
    /// </summary>
    protected bool IsDone()
    {
      return !IsRunning() && !IsPending();
    }

    #endregion

    #region events

    /// <summary>
    /// Occurs when the task status changed.
    /// </summary>
    public event EventHandler StatusChanged;

    private void OnStatusChanged()
    {
      if (StatusChanged != null)
        StatusChanged(this, new EventArgs());
    }
    #endregion
  }
}
