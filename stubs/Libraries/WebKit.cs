// Stand-in for the iOS WebKit binding (Xamarin.iOS, not available here): the website data store
// that src/SettingDetail.xaml.cs empties, kept in memory, plus AddDataRecord so the phone can fill it.
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace WebKit
{
    public class WKWebsiteDataRecord
    {
        internal WKWebsiteDataRecord(string displayName, NSSet<NSString> dataTypes)
        {
            DisplayName = displayName;
            DataTypes = dataTypes;
        }

        public string DisplayName { get; }
        public NSSet<NSString> DataTypes { get; internal set; }
    }

    public class WKWebsiteDataStore
    {
        readonly List<WKWebsiteDataRecord> records = new List<WKWebsiteDataRecord>();

        public static WKWebsiteDataStore DefaultDataStore { get; } = new WKWebsiteDataStore();

        public static NSSet<NSString> AllWebsiteDataTypes { get; } = new NSSet<NSString>(new[]
        {
            "WKWebsiteDataTypeDiskCache", "WKWebsiteDataTypeMemoryCache", "WKWebsiteDataTypeOfflineWebApplicationCache",
            "WKWebsiteDataTypeCookies", "WKWebsiteDataTypeSessionStorage", "WKWebsiteDataTypeLocalStorage",
            "WKWebsiteDataTypeWebSQLDatabases", "WKWebsiteDataTypeIndexedDBDatabases"
        }.Select(t => new NSString(t)).ToArray());

        /// <summary>Adds a site's record holding data of the given types (e.g. "WKWebsiteDataTypeCookies").</summary>
        public void AddDataRecord(string displayName, params string[] dataTypes)
        {
            lock (records)
            {
                records.Add(new WKWebsiteDataRecord(displayName, new NSSet<NSString>(dataTypes.Select(t => new NSString(t)).ToArray())));
            }
        }

        /// <summary>Calls back at once with the records holding any of the types.</summary>
        public void FetchDataRecordsOfTypes(NSSet<NSString> dataTypes, Action<NSArray> completionHandler)
        {
            object[] found;
            lock (records)
            {
                found = records.Where(r => r.DataTypes.Any(dataTypes.Contains)).ToArray<object>();
            }
            completionHandler(new NSArray(found));
        }

        /// <summary>Drops the types from the records, and records left with none, then calls back.</summary>
        public void RemoveDataOfTypes(NSSet<NSString> dataTypes, WKWebsiteDataRecord[] dataRecords, Action completionHandler)
        {
            lock (records)
            {
                foreach (var record in dataRecords.Where(records.Contains))
                {
                    record.DataTypes = new NSSet<NSString>(record.DataTypes.Where(t => !dataTypes.Contains(t)).ToArray());
                    if (record.DataTypes.Count == 0)
                    {
                        records.Remove(record);
                    }
                }
            }
            completionHandler?.Invoke();
        }
    }
}
