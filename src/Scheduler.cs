/*
 * Keeps a list of observers that are updated once per logic frame, with adds and removals deferred
 * through pending lists. As a result, Schedule and Unschedule never change the list while
 * UpdateFrame walks it. UpdateFrame applies removals first, then calls update on each observer
 * with the fixed frame delta, then appends pending adds. A newly scheduled observer therefore
 * first updates on the following frame.
 */
using System.Collections.Generic;

public class Scheduler : Singleton<Scheduler> {
  private List<ISelectorProtocol> schedulerList;
  private List<ISelectorProtocol> needAddList;
  private List<ISelectorProtocol> needRemoveList;

  public Scheduler()
  {
    schedulerList = new List<ISelectorProtocol>();
    needAddList = new List<ISelectorProtocol>();
    needRemoveList = new List<ISelectorProtocol>();
  }

  public void Schedule(ISelectorProtocol observer)
  {
    // Scheduling an observer that is already listed or pending only cancels any pending removal,
    // so it never enters the list twice.
    if(needAddList.Contains(observer) || schedulerList.Contains(observer))
    {
      if(needRemoveList.Contains(observer))
        needRemoveList.Remove(observer);
      return;
    }
    needAddList.Add(observer);
  }

  public void Unschedule(ISelectorProtocol observer)
  {
    if(schedulerList.Contains(observer) && !needRemoveList.Contains(observer))
    {
      needRemoveList.Add(observer);
    }
    needAddList.Remove(observer);
  }

  public void UpdateFrame()
  {
    for(int i=0;i<needRemoveList.Count;i++)
    {
      schedulerList.Remove(needRemoveList[i]);
    }
    needRemoveList.Clear();
    for (int i = 0; i < schedulerList.Count; i++)
    {
      schedulerList[i].update(LogicFrame.FrameDeltaInSecond);
    }
    for (int i = 0; i < needAddList.Count; i++)
    {
      schedulerList.Add(needAddList[i]);
    }
    needAddList.Clear();
  }

  public void Clear() {
    needRemoveList.Clear();
    schedulerList.Clear();
    needAddList.Clear();
  }
}
