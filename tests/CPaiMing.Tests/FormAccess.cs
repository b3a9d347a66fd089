using System.Reflection;
using Xunit;

// The forms share Mono's one WinForms driver, which is not safe across threads.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CPaiMing.Tests {
    /// <summary>Reaches the form's private members, as its own event handlers do.</summary>
    static class FormAccess {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        public static T Get<T>(object form, string field) {
            return (T)form.GetType().GetField(field, Any).GetValue(form);
        }

        public static object Call(object form, string method, params object[] args) {
            return form.GetType().GetMethod(method, Any).Invoke(form, args);
        }
    }
}
