/*
 * Keeps a last-in, first-out history of where the back button leads, each entry either a page with
 * its data or a callback with its data. Register pushes entries and Back consumes the newest one.
 * A page entry is popped and opened only after the home presenter agrees to the back transition,
 * while a callback entry is popped and run at once. All state is static and shared by every
 * caller.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Jallalio;
using System.Linq;
using UniRx;

namespace Jallalio.Home
{
    public static class BackManager
    {
        /// <summary>
        /// The top of the stack is the most recent registration, and Back always works on the top.
        /// </summary>
        static Stack<StackData> stack = new Stack<StackData>();
        /// <summary>
        /// Holds the one pending consent subscription, so a second Back press cancels the first
        /// before asking again.
        /// </summary>
        static IDisposable backDisposable;

        struct StackData
        {
            public PageType PageType;
            public Action<Dictionary<string, object>> Action;
            public Dictionary<string, object> Data;
            public StackType StackType;

            public StackData(PageType PageType, Dictionary<string, object> Data)
            {
                this.PageType = PageType;
                this.Action = null;
                this.Data = Data;
                this.StackType = StackType.Page;
            }

            public StackData(Action<Dictionary<string, object>> Action, Dictionary<string, object> Data)
            {
                this.PageType = PageType.None;
                this.Action = Action;
                this.Data = Data;
                this.StackType = StackType.Action;
            }
        }

        enum StackType
        {
            Page,
            Action,
        }

        public static void Register(PageType pageType, Dictionary<string, object> data)
        {
            stack.Push(new StackData(pageType, data));
        }

        public static void Register(Action<Dictionary<string, object>> action, Dictionary<string, object> data)
        {
            stack.Push(new StackData(action, data));
        }

        public static void Clear()
        {
            stack.Clear();
        }

        /// <summary>
        /// Pops up to count entries and stops early once empty. For example, Remove(3) on two
        /// entries leaves the stack empty, and zero or a negative count removes nothing.
        /// </summary>
        public static void Remove(int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                if (!stack.Any())
                {
                    break;
                }
                stack.Pop();
            }
        }

        public static void Back()
        {
            if (!stack.Any())
            {
                if (backDisposable != null)
                {
                    backDisposable.Dispose();
                }
                // With an empty history, Back asks about leaving toward None and, on consent,
                // jumps to the top page.
                backDisposable = HomePresenter.Instance.IsBackTransition(PageType.None).Take(1).Subscribe(b =>
                {
                    if (b)
                    {
                        HomePresenter.Instance.ChangePage(PageType.Top, null, true, false, false);
                    }
                });
                return;
            }
            // First() on a Stack yields the top entry without removing it, so a page entry stays
            // stored until consent arrives.
            var target = stack.First();
            if (target.StackType == StackType.Page)
            {
                if (backDisposable != null)
                {
                    backDisposable.Dispose();
                }
                backDisposable = HomePresenter.Instance.IsBackTransition(target.PageType).Take(1).Subscribe(b =>
                {
                    if (b)
                    {
                        // The pop happens only on consent, so a refused back keeps the entry for
                        // the next press.
                        stack.Pop();
                        HomePresenter.Instance.ChangePage(target.PageType, target.Data, false, false, false);
                    }
                });
            }
            else if (target.StackType == StackType.Action)
            {
                // Popping before the invoke means any entries the callback registers stay above
                // the consumed one.
                stack.Pop();
                if (target.Action != null)
                {
                    target.Action.Invoke(target.Data);
                }
            }
        }
    }
}
