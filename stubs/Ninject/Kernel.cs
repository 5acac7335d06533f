// Stand-in for the Ninject container, written from this project's callers; not the real library.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Ninject.Activation;
using Ninject.Infrastructure;
using Ninject.Modules;
using Ninject.Parameters;
using Ninject.Planning.Bindings;
using Ninject.Syntax;

namespace Ninject
{
    public interface IKernel : IResolutionRoot, IBindingRoot, IDisposable
    {
        void Load(params string[] filePatterns);
        void Unload(string name);
    }

    public class ActivationException : Exception
    {
        public ActivationException(string message) : base(message) { }
    }

    public static class ResolutionExtensions
    {
        public static T Get<T>(this IResolutionRoot root, params IParameter[] parameters) => (T)root.Resolve(typeof(T), null, parameters);

        public static T Get<T>(this IResolutionRoot root, string name, params IParameter[] parameters) => (T)root.Resolve(typeof(T), name, parameters);

        public static object Get(this IResolutionRoot root, Type service, params IParameter[] parameters) => root.Resolve(service, null, parameters);
    }

    /// <summary>
    /// Bindings are transient unless InSingletonScope. When several bindings match a request
    /// (where Ninject would throw), the last unnamed one added wins; a request without a name
    /// takes a named binding only when it is the only one. Unbound concrete classes are built
    /// directly (implicit self-binding) and are not added to <c>bindings</c>.
    /// </summary>
    public abstract class KernelBase : IKernel
    {
        private readonly Multimap<Type, IBinding> bindings = new Multimap<Type, IBinding>();
        private readonly Dictionary<string, INinjectModule> modules = new Dictionary<string, INinjectModule>();

        protected KernelBase()
        {
            foreach (var service in new[] { typeof(IKernel), typeof(IResolutionRoot) })
                bindings.Add(service, new Binding(service) { Target = BindingTarget.Constant, Singleton = true, Instance = this });
        }

        public IBindingToSyntax<T> Bind<T>()
        {
            var binding = new Binding(typeof(T));
            bindings.Add(typeof(T), binding);
            return new BindingBuilder<T>(binding);
        }

        public IBindingToSyntax<T> Rebind<T>()
        {
            bindings.RemoveAll(typeof(T));
            return Bind<T>();
        }

        public void Unbind<T>() => bindings.RemoveAll(typeof(T));

        public void Load(params string[] filePatterns)
        {
            var found = new List<INinjectModule>();
            foreach (var pattern in filePatterns)
            {
                var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, pattern);
                var dir = Path.GetDirectoryName(path);
                if (!Directory.Exists(dir)) continue;
                foreach (var file in Directory.GetFiles(dir, Path.GetFileName(path)).OrderBy(x => x, StringComparer.OrdinalIgnoreCase))
                    found.AddRange(FindModules(file));
            }
            lock (modules)
            {
                foreach (var module in found)
                {
                    if (string.IsNullOrEmpty(module.Name))
                        throw new NotSupportedException($"Module {module.GetType().FullName} has no name.");
                    if (modules.ContainsKey(module.Name))
                        throw new NotSupportedException($"A module named \"{module.Name}\" is already loaded ({modules[module.Name].GetType().FullName}); {module.GetType().FullName} has the same name.");
                    module.OnLoad(this);
                    modules.Add(module.Name, module);
                }
                foreach (var module in found) module.OnVerifyRequiredModules();
            }
        }

        private static List<INinjectModule> FindModules(string file)
        {
            Type[] types;
            try
            {
                Assembly assembly;
                try { assembly = Assembly.Load(AssemblyName.GetAssemblyName(file)); }
                catch (BadImageFormatException) { throw; }
                catch (Exception) { assembly = Assembly.LoadFrom(file); }
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
            }
            catch (Exception)
            {
                return new List<INinjectModule>();
            }
            return types.Where(IsModuleType).Select(x => (INinjectModule)Activator.CreateInstance(x)).ToList();
        }

        private static bool IsModuleType(Type type)
        {
            try
            {
                return type != null && type.IsVisible && type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters
                    && typeof(INinjectModule).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void Unload(string name)
        {
            INinjectModule module;
            lock (modules)
                if (!modules.TryGetValue(name, out module))
                    throw new NotSupportedException($"No module named \"{name}\" is loaded.");
            module.OnUnload(this);
            lock (modules) modules.Remove(name);
        }

        public object Resolve(Type service, string name, IEnumerable<IParameter> parameters)
        {
            var list = parameters?.Where(x => x != null).ToList() ?? new List<IParameter>();
            return Resolve(service, name, list, new List<Type>());
        }

        private object Resolve(Type service, string name, List<IParameter> parameters, List<Type> chain)
        {
            var binding = FindBinding(service, name);
            if (binding != null) return Activate(binding, parameters, chain);
            if (name == null && IsSelfBindable(service)) return Create(service, parameters, chain);
            throw new ActivationException($"Cannot resolve {service.FullName}{(name == null ? "" : $" named \"{name}\"")}: no binding" +
                (name == null ? " and it is not a concrete class" : " with that name") + Trail(chain));
        }

        private Binding FindBinding(Type service, string name)
        {
            var all = bindings[service].Cast<Binding>().ToList();
            var matching = all.Where(x => x.Name == name).ToList();
            if (matching.Count > 0) return matching[matching.Count - 1];
            if (name != null || all.Count == 0) return null;
            if (all.Count == 1) return all[0];
            throw new ActivationException($"Cannot resolve {service.FullName}: {all.Count} named bindings and no name given" + Trail(new List<Type>()));
        }

        private object Activate(Binding binding, List<IParameter> parameters, List<Type> chain)
        {
            if (!binding.Singleton) return Build(binding, parameters, chain);
            lock (binding)
                return binding.Instance ?? (binding.Instance = Build(binding, parameters, chain));
        }

        private object Build(Binding binding, List<IParameter> parameters, List<Type> chain) =>
            binding.Method != null ? binding.Method(new Context(this)) : Create(binding.Implementation, parameters, chain);

        private static bool IsSelfBindable(Type type) =>
            type.IsClass && !type.IsAbstract && type != typeof(string) && !type.ContainsGenericParameters && type.GetConstructors().Length > 0;

        /// <summary>
        /// Only List&lt;T&gt; parameters are filled with every binding of T; Ninject also collects
        /// IEnumerable&lt;T&gt; and array parameters this way, but this stub resolves those as
        /// single services, so they fail unless bound directly.
        /// </summary>
        private static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

        private bool CanSatisfy(ParameterInfo parameter, List<IParameter> parameters)
        {
            var type = parameter.ParameterType;
            return parameters.Any(x => x.Name == parameter.Name) || bindings[type].Count > 0 || parameter.HasDefaultValue
                || IsList(type) || IsSelfBindable(type);
        }

        private object Create(Type type, List<IParameter> parameters, List<Type> chain)
        {
            if (chain.Contains(type)) throw new ActivationException($"Cyclical dependency on {type.FullName}" + Trail(chain));
            // Unlike Ninject, constructors are not scored and an [Inject] attribute on a
            // constructor is not honoured: the one with the most parameters that can all be
            // supplied is taken, and among equals the first that reflection lists wins where
            // Ninject would report ambiguity.
            var ctors = type.GetConstructors().OrderByDescending(x => x.GetParameters().Length).ToList();
            var ctor = ctors.FirstOrDefault(x => x.GetParameters().All(p => CanSatisfy(p, parameters)));
            if (ctor == null)
            {
                var missing = ctors.Select(x => x.GetParameters().First(p => !CanSatisfy(p, parameters))).FirstOrDefault();
                throw new ActivationException($"Cannot create {type.FullName}: " + (missing == null ? "it has no public constructor"
                    : $"no binding, argument or default for parameter {missing.ParameterType.Name} {missing.Name} of its constructor") + Trail(chain));
            }
            chain.Add(type);
            try
            {
                var inherited = parameters.Where(x => x.ShouldInherit).ToList();
                var args = ctor.GetParameters().Select(p => ResolveParameter(p, parameters, inherited, chain)).ToArray();
                // Unlike Ninject, nothing is injected after the constructor runs: properties and
                // methods marked [Inject] are left as the constructor set them.
                return ctor.Invoke(args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            finally
            {
                chain.RemoveAt(chain.Count - 1);
            }
        }

        private object ResolveParameter(ParameterInfo parameter, List<IParameter> parameters, List<IParameter> inherited, List<Type> chain)
        {
            var type = parameter.ParameterType;
            var argument = parameters.LastOrDefault(x => x.Name == parameter.Name);
            if (argument != null) return argument.GetValue(new Context(this));
            if (bindings[type].Count > 0) return Resolve(type, null, inherited, chain);
            if (parameter.HasDefaultValue) return parameter.DefaultValue;
            if (!IsList(type)) return Resolve(type, null, inherited, chain);
            var list = (IList)Activator.CreateInstance(type);
            foreach (Binding binding in bindings[type.GetGenericArguments()[0]])
                list.Add(Activate(binding, inherited, chain));
            return list;
        }

        private static string Trail(List<Type> chain) =>
            chain.Count == 0 ? "." : $" (while creating {string.Join(" -> ", chain.Select(x => x.FullName))}).";

        public void Dispose()
        {
            foreach (var binding in bindings.SelectMany(x => x.Value).Cast<Binding>().Where(x => x.Target != BindingTarget.Constant))
                (binding.Instance as IDisposable)?.Dispose();
            bindings.Clear();
        }
    }

    public class StandardKernel : KernelBase
    {
    }
}
