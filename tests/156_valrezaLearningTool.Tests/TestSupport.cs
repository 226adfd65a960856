/*
 * Provides the test doubles and UI drivers shared by the learning-tool tests. Fake<T> and
 * FakeMainManager are RealProxy-based interfaces that answer every call through one delegate.
 * Fake<T> also rebinds itself in the global kernel. Ui polls for modal windows on a WinForms timer
 * and finds controls by name. Parallel test execution is disabled because every Bind replaces a
 * kernel binding and tests change singleton sessions, so concurrent tests would overwrite each
 * other's services.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using valreza.AF.Common.IoC_Kernel;
using valreza.Learning;
using valreza.Recognition;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace valreza.LearningTool.Tests
{
    // Answers the calls of an interface through one delegate (the services of the database layer) and binds it in the kernel.
    internal class Fake<T> : RealProxy
    {
        /// <summary>
        /// Gets the method name and the arguments, and returns the call's result. Overloads with
        /// the same name reach it alike.
        /// </summary>
        private readonly Func<string, object[], object> _answer;
        private Fake(Func<string, object[], object> answer) : base(typeof(T)) { _answer = answer; }
        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            var result = _answer(call.MethodName, call.Args);
            // A null answer to a method returning a value type becomes that type's default: for
            // example, an int method answered with null returns 0 instead of a null the caller
            // cannot unbox. Void methods stay null.
            if (result == null && returnType.IsValueType && returnType != typeof(void)) result = Activator.CreateInstance(returnType);
            // Returns no out arguments and keeps the caller's logical call context.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
        public static T Bind(Func<string, object[], object> answer)
        {
            var service = (T)new Fake<T>(answer).GetTransparentProxy();
            // Rebind replaces any earlier binding of T, so the last Bind for an interface wins
            // until another test binds it again.
            Kernel.Instance.Rebind<T>().ToConstant(service);
            return service;
        }
    }

    // The services of the login's main manager (WorkingObject.MainManager), answered like Fake<T> but not bound in the kernel.
    internal class FakeMainManager : RealProxy
    {
        private readonly Func<string, object> _answer;
        private FakeMainManager(Func<string, object> answer) : base(typeof(IMainManager)) { _answer = answer; }
        /// <summary>
        /// Answers by method name alone and passes a null answer through unchanged.
        /// </summary>
        public override IMessage Invoke(IMessage msg) { var call = (IMethodCallMessage)msg; return new ReturnMessage(_answer(call.MethodName), null, 0, call.LogicalCallContext, call); }
        /// <summary>
        /// Writes the proxy into the session's private main-manager field. Passing null clears the
        /// field again.
        /// </summary>
        public static void Use(Func<string, object> answer) =>
            typeof(WorkingObjectBase).GetField("_mainManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(WorkingObject.Instance, answer == null ? null : new FakeMainManager(answer).GetTransparentProxy());
    }

    // Drives a modal window: once a form of type T opens, the action runs on it.
    internal static class Ui
    {
        /// <summary>
        /// Forms of T that are already open are recorded first, so only a newly shown one triggers
        /// the action. The timer runs on the UI thread, so it also ticks inside a modal dialog's
        /// message loop.
        /// </summary>
        public static Timer WhenShown<T>(Action<T> action) where T : Form
        {
            var before = Application.OpenForms.OfType<T>().ToList();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                var form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && !before.Contains(f));
                if (form == null) return;
                // The timer is stopped and disposed before the action runs, so the action runs at
                // most once. Disposing the returned timer early cancels it.
                timer.Stop();
                timer.Dispose();
                action(form);
            };
            timer.Start();
            return timer;
        }

        /// <summary>
        /// Searches all descendants of parent. Single() throws when no control, or more than one,
        /// has that name.
        /// </summary>
        public static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();
    }
}
