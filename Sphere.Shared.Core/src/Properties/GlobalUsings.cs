// The ReSharper annotations are used without a using in several files.
global using JetBrains.Annotations;
