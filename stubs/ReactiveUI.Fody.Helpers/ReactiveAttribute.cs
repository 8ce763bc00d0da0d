// Stand-in for the attribute of ReactiveUI.Fody.Helpers, which is not served: the weaver in ../ReactiveUI.Fody acts on it.
using System;

namespace ReactiveUI.Fody.Helpers
{
    /// <summary>
    /// Свойство уведомляет ReactiveUI об изменении
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReactiveAttribute : Attribute
    {
    }
}
