// Stand-in for the iOS Foundation binding (Xamarin.iOS, not available here): the members
// src/SettingDetail.xaml.cs calls, plus SetCookie and StoreCachedResponse so the phone can fill
// them. Cookies and cached responses are kept in memory; the Library folder is
// NSFileManager.LibraryFolder on disk.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Foundation
{
    public enum NSHttpCookieAcceptPolicy : ulong
    {
        Always,
        Never,
        OnlyFromMainDocumentDomain
    }

    public enum NSSearchPathDirectory : ulong
    {
        LibraryDirectory = 5
    }

    public enum NSSearchPathDomain : ulong
    {
        User = 1
    }

    public class NSError
    {
        /// <summary>
        /// Takes the domain and the description as plain strings and keeps them as properties.
        /// Foundation's NSError instead takes an NSString domain and carries the description in its
        /// user-info dictionary.
        /// </summary>
        public NSError(string domain, nint code, string localizedDescription)
        {
            Domain = domain;
            Code = code;
            LocalizedDescription = localizedDescription;
        }

        public string Domain { get; }
        public nint Code { get; }
        public string LocalizedDescription { get; }
    }

    public class NSString
    {
        readonly string value;

        public NSString(string value)
        {
            this.value = value ?? throw new ArgumentNullException(nameof(value));
        }

        public override string ToString() => value;
        public override bool Equals(object obj) => obj is NSString other && other.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    public class NSSet<T> : IEnumerable<T> where T : class
    {
        readonly HashSet<T> items;

        public NSSet(params T[] objs)
        {
            items = new HashSet<T>(objs);
        }

        public nuint Count => (nuint)items.Count;

        public bool Contains(T obj) => items.Contains(obj);

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class NSArray
    {
        readonly object[] items;

        internal NSArray(object[] items)
        {
            this.items = items;
        }

        public nuint Count => (nuint)items.Length;

        public T GetItem<T>(nuint index) where T : class => (T)items[(int)index];
    }

    public class NSDate
    {
        NSDate(DateTime value)
        {
            Value = value;
        }

        internal DateTime Value { get; }

        public static NSDate DistantPast { get; } = new NSDate(new DateTime(1, 1, 1, 0, 0, 0, DateTimeKind.Utc));
    }

    public class NSUrl
    {
        /// <summary>A file URL.</summary>
        public NSUrl(string path, bool isDir)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public class NSHttpCookie
    {
        public NSHttpCookie(string name, string value, string path, string domain)
        {
            Name = name;
            Value = value;
            Path = path;
            Domain = domain;
        }

        public string Name { get; }
        public string Value { get; }
        public string Path { get; }
        public string Domain { get; }
    }

    public class NSHttpCookieStorage
    {
        readonly List<(NSHttpCookie Cookie, DateTime Set)> cookies = new List<(NSHttpCookie, DateTime)>();

        public static NSHttpCookieStorage SharedStorage { get; } = new NSHttpCookieStorage();

        public NSHttpCookieAcceptPolicy AcceptPolicy { get; set; } = NSHttpCookieAcceptPolicy.Always;

        public NSHttpCookie[] Cookies
        {
            get
            {
                lock (cookies)
                {
                    return cookies.Select(c => c.Cookie).ToArray();
                }
            }
        }

        /// <summary>Stores the cookie in place of one with the same name, domain and path; ignored when the policy is Never.</summary>
        public void SetCookie(NSHttpCookie cookie)
        {
            if (AcceptPolicy == NSHttpCookieAcceptPolicy.Never)
            {
                return;
            }
            lock (cookies)
            {
                cookies.RemoveAll(c => c.Cookie.Name == cookie.Name && c.Cookie.Domain == cookie.Domain && c.Cookie.Path == cookie.Path);
                cookies.Add((cookie, DateTime.UtcNow));
            }
        }

        public void DeleteCookie(NSHttpCookie cookie)
        {
            lock (cookies)
            {
                cookies.RemoveAll(c => c.Cookie == cookie);
            }
        }

        public void RemoveCookiesSinceDate(NSDate date)
        {
            lock (cookies)
            {
                cookies.RemoveAll(c => c.Set >= date.Value);
            }
        }
    }

    public class NSUrlCache
    {
        readonly Dictionary<string, byte[]> responses = new Dictionary<string, byte[]>();

        public static NSUrlCache SharedCache { get; } = new NSUrlCache();

        /// <summary>Bytes held by the cached responses.</summary>
        public nuint CurrentMemoryUsage => (nuint)responses.Values.Sum(r => (long)r.Length);

        /// <summary>
        /// Takes an address and raw bytes. Foundation's NSUrlCache instead stores an
        /// NSCachedUrlResponse for an NSUrlRequest.
        /// </summary>
        public void StoreCachedResponse(string url, byte[] data) => responses[url] = data;

        public void RemoveAllCachedResponses() => responses.Clear();
    }

    public class NSFileManager
    {
        public static NSFileManager DefaultManager { get; } = new NSFileManager();

        /// <summary>The app's Library folder on the phone.</summary>
        public static string LibraryFolder { get; set; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Library");

        public NSUrl[] GetUrls(NSSearchPathDirectory directory, NSSearchPathDomain domains)
        {
            // Only the Library folder in the user domain is answered here, with LibraryFolder; any
            // other request gives an empty array. Foundation instead returns the matching folders
            // of the app's sandbox.
            bool library = directory == NSSearchPathDirectory.LibraryDirectory && (domains & NSSearchPathDomain.User) != 0;
            return library ? new[] { new NSUrl(LibraryFolder, true) } : new NSUrl[0];
        }

        public bool Remove(string path, out NSError error)
        {
            error = null;
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            else if (File.Exists(path))
            {
                File.Delete(path);
            }
            else
            {
                error = NoSuchFile(path, 4);
            }
            return error == null;
        }

        /// <summary>The names of the folder's entries; null, with an error, when the folder is absent.</summary>
        public string[] GetDirectoryContent(string path, out NSError error)
        {
            error = null;
            if (!Directory.Exists(path))
            {
                error = NoSuchFile(path, 260);
                return null;
            }
            return Directory.EnumerateFileSystemEntries(path).Select(System.IO.Path.GetFileName).ToArray();
        }

        static NSError NoSuchFile(string path, nint code) => new NSError("NSCocoaErrorDomain", code, "No such file: " + path);
    }
}
