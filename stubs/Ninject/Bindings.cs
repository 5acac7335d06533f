// Stand-in for the Ninject container, written from this project's callers; not the real library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ninject.Activation;
using Ninject.Parameters;
using Ninject.Planning.Bindings;

namespace Ninject.Activation
{
    public interface IContext
    {
        IKernel Kernel { get; }
    }

    internal class Context : IContext
    {
        public Context(IKernel kernel) { Kernel = kernel; }
        public IKernel Kernel { get; }
    }
}

namespace Ninject.Parameters
{
    public interface IParameter
    {
        string Name { get; }
        bool ShouldInherit { get; }
        object GetValue(IContext context);
    }

    public class ConstructorArgument : IParameter
    {
        private readonly object value;

        public ConstructorArgument(string name, object value) : this(name, value, false) { }

        public ConstructorArgument(string name, object value, bool shouldInherit)
        {
            Name = name;
            this.value = value;
            ShouldInherit = shouldInherit;
        }

        public string Name { get; }
        public bool ShouldInherit { get; }
        public object GetValue(IContext context) => value;
    }
}

namespace Ninject.Planning.Bindings
{
    public enum BindingTarget { Self, Type, Provider, Method, Constant }

    public interface IBinding
    {
        Type Service { get; }
        BindingTarget Target { get; }
    }

    internal class Binding : IBinding
    {
        public Binding(Type service) { Service = service; Implementation = service; }
        public Type Service { get; }
        public BindingTarget Target { get; set; } = BindingTarget.Self;
        public Type Implementation;
        public Func<IContext, object> Method;
        public string Name;
        public bool Singleton;
        public object Instance;
    }
}

namespace Ninject.Infrastructure
{
    /// <summary>Values grouped by key, in the order added; reads and enumeration give copies.</summary>
    public class Multimap<TKey, TValue> : IEnumerable<KeyValuePair<TKey, ICollection<TValue>>>
    {
        private readonly Dictionary<TKey, List<TValue>> items = new Dictionary<TKey, List<TValue>>();

        /// <summary>
        /// Unlike Ninject's Multimap, whose indexer creates an entry for a missing key and returns
        /// the stored list itself, a missing key here leaves the map unchanged and gives a fresh
        /// empty list.
        /// </summary>
        public ICollection<TValue> this[TKey key]
        {
            get { lock (items) return items.TryGetValue(key, out var list) ? list.ToList() : new List<TValue>(); }
        }

        public void Add(TKey key, TValue value)
        {
            lock (items)
            {
                if (!items.TryGetValue(key, out var list)) items[key] = list = new List<TValue>();
                list.Add(value);
            }
        }

        public void RemoveAll(TKey key) { lock (items) items.Remove(key); }

        public void Clear() { lock (items) items.Clear(); }

        public IEnumerator<KeyValuePair<TKey, ICollection<TValue>>> GetEnumerator()
        {
            lock (items)
                return items.Select(x => new KeyValuePair<TKey, ICollection<TValue>>(x.Key, x.Value.ToList())).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Ninject.Infrastructure.Language
{
    public static class ExtensionsForIEnumerableOfT
    {
        public static IEnumerable<T> ToEnumerable<T>(this IEnumerable<T> series) => series.Select(x => x);
    }
}

namespace Ninject.Syntax
{
    public interface IResolutionRoot
    {
        object Resolve(Type service, string name, IEnumerable<IParameter> parameters);
    }

    public interface IBindingRoot
    {
        IBindingToSyntax<T> Bind<T>();
        IBindingToSyntax<T> Rebind<T>();
        void Unbind<T>();
    }

    public interface IBindingToSyntax<T>
    {
        IBindingInNamedSyntax<T> To<TImplementation>() where TImplementation : T;
        IBindingInNamedSyntax<T> ToMethod(Func<IContext, T> method);
    }

    public interface IBindingInNamedSyntax<T>
    {
        IBindingInNamedSyntax<T> InSingletonScope();
        IBindingInNamedSyntax<T> InTransientScope();
        IBindingInNamedSyntax<T> Named(string name);
    }

    internal class BindingBuilder<T> : IBindingToSyntax<T>, IBindingInNamedSyntax<T>
    {
        private readonly Binding binding;

        public BindingBuilder(Binding binding) { this.binding = binding; }

        public IBindingInNamedSyntax<T> To<TImplementation>() where TImplementation : T
        {
            binding.Implementation = typeof(TImplementation);
            binding.Target = BindingTarget.Type;
            return this;
        }

        public IBindingInNamedSyntax<T> ToMethod(Func<IContext, T> method)
        {
            binding.Method = x => method(x);
            binding.Target = BindingTarget.Method;
            return this;
        }

        public IBindingInNamedSyntax<T> InSingletonScope() { binding.Singleton = true; return this; }

        public IBindingInNamedSyntax<T> InTransientScope() { binding.Singleton = false; return this; }

        public IBindingInNamedSyntax<T> Named(string name) { binding.Name = name; return this; }
    }
}
