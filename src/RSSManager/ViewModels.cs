/*
 * Merges the items of registered RSS feeds into one list of the newest entries for UI binding, and
 * tracks how many feed refreshes are still pending. Ids must be set with SetRegistered or
 * AddRegistered before Update runs. Each refresh raises a shared counter, and its callback, run on
 * the UI dispatcher, lowers it and raises change notifications. IsLoading is true while that
 * counter is nonzero.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RSSManager {
  /// <summary>
  ///   This class make easy track RSS and RSSItem (entry point to RSS Manager) to be displayed into the UI
  /// </summary>
  public class MergedRSS:INotifyPropertyChanged {

    public List<RSS> RSSs {
      get;
      set;
    }

    int nbrUpdated;

    public bool IsLoading {
      get {
        return nbrUpdated != 0;
      }
    }

    public List<RSSItem> MergedRSSItem {
      get {

        if(registered == null) {
          return null;
        }

        // Joins the Items of feeds whose Id is registered, sorts them newest first and keeps at
        // most 20. For example, three feeds with 10 items each give the 20 latest of 30.
        return RSSs
                    .Where(rss => registered.Contains(rss.Id))
                    .Aggregate(Enumerable.Empty<RSSItem>(), (accu, elem) => accu.Concat(elem.Items))
                    .OrderByDescending(r => r.Date)
                    .Take(20)
                    .ToList();

      }
    }

    public MergedRSS() {
      RSSs = new List<RSS>();
    }

    public void Update() {

      var toUpdate = RSSs.Where(r => registered.Contains(r.Id));
      // Counts every pending feed up front, and each callback lowers the count once, so IsLoading
      // turns false only after the last feed reports.
      nbrUpdated += toUpdate.Count();

      foreach(var rss in toUpdate) {
        rss.Update(b => {
          System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() => {
            if(--nbrUpdated == 0) {
              RaisePropertyChanged("IsLoading");
            }
            if(b) {
              RaisePropertyChanged("MergedRSSItem");
            }
          });
        });
      }


      // IsLoading is announced once, after all refreshes have started, and only if at least one is
      // pending.
      if(nbrUpdated > 0) {
        RaisePropertyChanged("IsLoading");
      }

    }

    #region "NotifyPropertyChanged"

    private void RaisePropertyChanged(string propertyName) {

      if(PropertyChanged != null) {
        this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }

    }

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion

    #region "register"

    List<int> registered;

    internal void SetRegistered(List<int> value) {
      registered = value;
    }

    internal void AddRegistered(int value) {

      if(registered == null) {
        registered = new List<int>();
      }

      registered.Add(value);

    }

    #endregion

    internal void Update(RSS rss) {

      nbrUpdated++;

      // Only the change from 0 to 1 raises IsLoading, because at higher counts it is already true.
      if(nbrUpdated == 1) {
        RaisePropertyChanged("IsLoading");
      }

      rss.Update(b => {
        System.Windows.Deployment.Current.Dispatcher.BeginInvoke(() => {
          if(--nbrUpdated == 0) {
            RaisePropertyChanged("IsLoading");
          }
          if(b) {
            RaisePropertyChanged("MergedRSSItem");
          }
        });
      });

    }

  }



}
