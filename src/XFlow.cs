using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * Start a coroutine but control the flow of orders. If one of your coroutines goes awry then cancel all coroutines with XFlow.
 * 
 * Start two routines in order
   XFlow.Add(SomeProc(k1, k2, k3));
   XFlow.Add(SomeOtherProc(k1,k2,k3));
   
   Start several procedures in order
    var tasks = new List<IEnumerator>();
    foreach (var i in list)
    {
        tasks.Add(Proc2(i));
    }
    XFlow.Add(tasks);
 */
public class XFlow:MonoBehaviour
{
    public static XFlow instance;
    public int MaxParallelProcess = 3;
    /// <summary>
    /// The queue and counters are static, so they are shared across instances and survive scene
    /// changes until CancelAll runs.
    /// </summary>
    private static List<XWork> tasks = new List<XWork>();
    private static int tasksInProgress = 0;
    private static bool isRunning;

    #region MONOBEHAVIOR FUNCTIONS
    private void Awake()
    {
        instance = this;
    }
    private void OnDestroy()
    {
        CancelAll();
    }
    #endregion

    #region PUBLIC STATIC FUNCTIONS
    /// <summary>
    /// Requires the instance to be set, because Awake must have run.
    /// </summary>
    public static void CancelAll()
    {
        instance.StopAllCoroutines();

        isRunning = false;
        tasksInProgress = 0;
        tasks.Clear();
    }
    #endregion

    #region STATIC PRIVATE FUNCTIONS
    static void StartProcess()
    {
        isRunning = true;
        instance.StartCoroutine(instance.Process());
    }
    #endregion

    #region PUBLIC STATIC FUNCTIONS
    //Overloaded Add function with bool
    public static void Add(List<IEnumerator> coroutines, bool prioritize = false)
    {
        if (prioritize)
        {
            tasks.InsertRange(0, coroutines.ConvertAll<XWork>(it =>
            {
                return new XWork { work = it };
            }));
        }
        else
        {
            tasks.AddRange(coroutines.ConvertAll<XWork>(it =>
            {
                return new XWork { work = it };
            }));
        }

        // Starts the processing loop only if it is not already running.
        if (!isRunning)
        {
            StartProcess();
        }
    }

    public static void Add(IEnumerator coroutine, bool prioritize = false)
    {
        if (prioritize)
        {
            tasks.Insert(0, new XWork { work = coroutine });
        }
        else
        {
            tasks.Add(new XWork { work = coroutine });
        }

        if (!isRunning)
        {
            StartProcess();
        }
    }
    #endregion

    #region PRIVATE STATIC FUNCTIONS
    IEnumerator Process()
    {
        while (tasks.Count>0)
        {
            // Works in batches: a new batch starts only after every coroutine in the current one
            // has finished.
            yield return new WaitUntil(() => { return tasksInProgress <= 0; });

            // A batch holds at most MaxParallelProcess tasks taken from the front of the queue.
            tasksInProgress = Mathf.Min(tasks.Count, MaxParallelProcess);
            if (tasksInProgress > 0)
            {
                var batch = tasks.GetRange(0, tasksInProgress);
                for (int i = 0; i < batch.Count; i++)
                {
                    StartCoroutine(batch[i]);
                }
            }

            // Waits a frame before looping again so that finished tasks have been removed from the
            // list.
            yield return new WaitForEndOfFrame();
        }

        isRunning = false;
    }
    #endregion

    #region XWork CLASS
    public class XWork : IEnumerator
    {
        public IEnumerator work;

        //Implementation for IEnumaretor interface
        public object Current => work.Current;

        /// <summary>
        /// On completion, each wrapper decrements the counter and removes itself, which is how
        /// Process knows the batch is finished.
        /// </summary>
        public bool MoveNext()
        {
            if (work.MoveNext()) return true;
            tasksInProgress--;
            tasks.Remove(this);

            return false;
        }

        public void Reset()
        {
            work.Reset();
        }

        public XWork()
        {
        }
    }
    #endregion
}
