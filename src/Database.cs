/*
 * Mirrors one Firebase node, named after the type T, into an in-memory List. LoadDatabase fetches
 * every child once, parses each from JSON, sorts them by the numeric part of their Id and then
 * runs the queued loaded handlers. After InitializeDatabase, Firebase change and removal events
 * keep List updated and raise OnDatabaseChanged, with items matched by Id throughout.
 */
using System.Collections.Generic;
using Firebase.Database;
using Firebase.Extensions;
using QualeMex.Assets.Scripts.GameData.Base;
using QualeMex.Assets.Scripts.Managers;
using QualeMex.Assets.Scripts.Utilities;
using UnityEngine;
using UnityEngine.Events;

public class Database<T> where T : IBaseData {
    public List<T> List = new List<T>();
    public UnityAction<T, ChangeStatusEnum> OnDatabaseChanged;
    public bool IsLoaded;
    public UnityAction OnDatabaseLoaded;
    
    private DatabaseReference _dataReference;

    public void InitializeDatabase() {
        // Repeated calls, one per LoadDatabase, subscribe the Firebase handlers only once.
        if (_dataReference != null) {
            return;
        }
        _dataReference = Singleton<FirebaseDatabaseManager>.Instance.Reference.Child(typeof(T).Name);
        _dataReference.ChildChanged += DataReferenceOnChildChanged;
        _dataReference.ChildRemoved += DataReferenceOnChildRemoved;
    }

    private void DataReferenceOnChildChanged(object sender, ChildChangedEventArgs childChangedEventArgs) {
        
        // The changed item is parsed fresh and replaces the first entry with the same Id; if none
        // matches, List is unchanged but OnDatabaseChanged still fires.
        var item = JsonUtility.FromJson<T>(childChangedEventArgs.Snapshot.GetRawJsonValue());
        for (int i = 0; i < List.Count; i++) {
            if (List[i].Id == item.Id) {
                List[i] = item;
                break;
            }
        }
        OnDatabaseChanged?.Invoke(item, ChangeStatusEnum.Changed);
    }
    
    private void DataReferenceOnChildRemoved(object sender, ChildChangedEventArgs childChangedEventArgs) {
        // The removed item is parsed anew, so it is matched by Id rather than by reference.
        var item = JsonUtility.FromJson<T>(childChangedEventArgs.Snapshot.GetRawJsonValue());
        for (int i = 0; i < List.Count; i++) {
            if (List[i].Id == item.Id) {
                List.RemoveAt(i);
                break;
            }
        }
        OnDatabaseChanged?.Invoke(item, ChangeStatusEnum.Removed);
    }

    /// <summary>
    /// Entries are appended after anything already in list; LoadDatabase clears List first, so a
    /// load leaves only the fetched children.
    /// </summary>
    public virtual void AddDataList(DataSnapshot snapshot, ref List<T> list) {
        GuiManager.DebugLog("Add snapshot to list");
        GuiManager.DebugLog("Children Count: " + snapshot.ChildrenCount);
        if (snapshot.ChildrenCount > 0) {
            foreach (var childSnapshot in snapshot.Children) {
                GuiManager.DebugLog(childSnapshot.GetRawJsonValue());
                var data = JsonUtility.FromJson<T>(childSnapshot.GetRawJsonValue());
                list.Add(data);
                GuiManager.DebugLog(JsonUtility.ToJson(data));
            }

            // Sorts by the number in each Id: leading non-digit characters are skipped and the
            // rest is parsed, so "item42" skips 4 characters and gives 42; an Id that starts with
            // a digit instead parses the 16 characters from index 2.
            list.Sort((x, y) => {
                var index = 0;
                foreach (var c in x.Id) {
                    if (char.IsDigit(c)) {
                        break;
                    }
                    index++;
                }
                
                var s = index == 0 ? x.Id.Substring(2, 16) : x.Id.Substring(index);
                var xN = double.Parse(s);
                
                
                index = 0;
                foreach (var c in y.Id) {
                    if (char.IsDigit(c)) {
                        break;
                    }
                    index++;
                }
                
                s = index == 0 ? y.Id.Substring(2, 16) : y.Id.Substring(index);
                var yN = double.Parse(s);
                
                return xN.CompareTo(yN);
            });
        }

        // Handlers run once and are then cleared.
        IsLoaded = true;
        if (OnDatabaseLoaded != null) {
            GuiManager.DebugLog("On Database Loaded");
            OnDatabaseLoaded.Invoke();
            OnDatabaseLoaded = null;
        }
    }

    public virtual void LoadDatabase(UnityAction onDatabaseLoaded = null) {
        InitializeDatabase();
        // List is empty from here until the fetch completes and AddDataList fills it.
        List.Clear();
        
        // Handlers accumulate across calls; a failed fetch never reaches AddDataList, so queued
        // handlers wait for a later successful load and IsLoaded keeps its previous value.
        OnDatabaseLoaded += onDatabaseLoaded;

        // The result and the loaded handlers run on the Unity main thread.
        _dataReference.GetValueAsync().ContinueWithOnMainThread(task => {
            if (task.IsFaulted || task.IsCanceled) {
                GuiManager.DebugLog(Utility.GetErrorString(task));
            } else {
                var snapshot = task.Result;
                AddDataList(snapshot, ref List);
                GuiManager.DebugLog("Database Loaded");
            }

        });
    }

    public T GetItemById(string id) {
        foreach (var data in List) {
            if (data.Id == id)
            {
                return data;
            }
        }

        // Linear search; a missing Id returns default(T), which is null when T is a class.
        return default(T);
    }
}
