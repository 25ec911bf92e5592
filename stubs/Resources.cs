// Stand-in for the shell's WPF application resources (IResourceService) and for WPF's Duration,
// which do not run on this platform: a key/value table and a list of merged dictionaries, readable by the host.
using System;
using System.Collections.Generic;

namespace CYLATRO.Wawi.Contracts.Services
{
    public interface IResourceService
    {
        object TryFindResource(string key);
        void AddResource(string key, object value);
        void ReplaceResource(string key, object value);
        void AddResource(Uri dictionary);
        void RemoveResource(Uri dictionary);
    }

    public sealed class ResourceService : IResourceService
    {
        public Dictionary<string, object> Resources { get; } = new();

        public List<Uri> Dictionaries { get; } = new();

        public object TryFindResource(string key) => Resources.GetValueOrDefault(key);

        public void AddResource(string key, object value) => Resources.Add(key, value);

        public void ReplaceResource(string key, object value) => Resources[key] = value;

        public void AddResource(Uri dictionary) => Dictionaries.Add(dictionary);

        public void RemoveResource(Uri dictionary) => Dictionaries.Remove(dictionary);
    }
}

namespace System.Windows
{
    public readonly record struct Duration(TimeSpan TimeSpan);
}
