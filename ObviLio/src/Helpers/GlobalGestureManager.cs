/*
 * Keeps an observable collection of keyboard shortcut view models for the whole application and
 * tells listeners whenever it changes. The constructor subscribes to the collection, so every
 * Clear or AddRange raises GesturesChanged. BuildGestures appends a fixed built-in list, then runs
 * callbacks that other components registered to append their own shortcuts. Guarded entries get an
 * executor and a predicate from this class. The predicates read the optional QMenu for key-map
 * state, tab state or an open register, and the executors either dispatch by the entry's Uid or
 * navigate history through CQWAppManager. Callers register callbacks before building and call
 * ClearGestures before each rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using InsideQuicken;
using QuickenInteropNS;
using ObviLio.Extensions;
using ObviLio.ViewModels;

namespace ObviLio.Helpers
{
    /// <summary>
    /// Holds the application-wide shortcut list and the callbacks that other components use to add
    /// their own shortcuts during BuildGestures.
    /// </summary>
    public class GlobalGestureManager
    {
        /// <summary>
        /// Callbacks run at the end of each BuildGestures call. The list allows duplicates, so a
        /// callback added twice runs twice.
        /// </summary>
        private readonly IList<Action> _additionalMenuCallbacks; 
        /// <summary>
        /// May be null. Every guarded gesture then reports it cannot execute, while unguarded ones
        /// are unaffected.
        /// </summary>
        private readonly QMenu _qMenu;

        /// <summary>
        /// qMenu is stored as given, with no null check here. Each predicate below tests it before
        /// use, so a null menu disables the guarded shortcuts instead of throwing.
        /// </summary>
        public GlobalGestureManager(QMenu qMenu)
        {
            // Read only by the CanExecute predicates. Nothing in this class reassigns it, so the
            // key-map and tab answers always come from this one menu object.
            _qMenu = qMenu;
            // Assigned only here. The handler attached next therefore stays attached for the
            // manager's lifetime, and subscribers never have to move to a new collection.
            Gestures = new ObservableCollectionExt<IInputGestureViewModel>();
            // Any change to the collection, including Clear and AddRange, is forwarded to
            // GesturesChanged.
            Gestures.CollectionChanged += GesturesCollectionChanged;
            // Starts empty, so a BuildGestures call before any registration adds only the built-in
            // entries.
            _additionalMenuCallbacks = new List<Action>();
        }

        /// <summary>
        /// Ignores the sender and the change details. Subscribers to GesturesChanged learn only
        /// that something changed, not which items, and must reread Gestures to find out.
        /// </summary>
        private void GesturesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The event is forwarded with this manager as sender, not the collection, so a handler
            // casting the sender gets the manager.
            RaiseGesturesChanged();
        }

        /// <summary>
        /// The setter is private, so subscribers can keep this instance for the manager's lifetime.
        /// Only its contents change.
        /// </summary>
        public ObservableCollectionExt<IInputGestureViewModel> Gestures { get; private set; }

        /// <summary>
        /// Fires once for every change notification the collection sends. One clear-and-rebuild
        /// cycle can therefore fire it several times, and handlers that rebuild key bindings should
        /// allow for repeated calls.
        /// </summary>
        public event EventHandler GesturesChanged;

        /// <summary>
        /// This is the only place GesturesChanged is raised. An override that skips the base call
        /// silences the event entirely, even though Gestures still changes.
        /// </summary>
        protected virtual void RaiseGesturesChanged()
        {
            // Reads the delegate into a local so a handler removed between the check and the call
            // cannot cause a null invocation.
            var copy = GesturesChanged;
            // With no subscribers nothing is raised, but the change to Gestures has already
            // happened.
            if (copy != null)
            {
                // EventArgs.Empty carries no detail, so handlers must read Gestures themselves to
                // see the new set.
                copy(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Call before rebuilding. BuildGestures only appends.
        /// </summary>
        public void ClearGestures()
        {
            // Removes every gesture, including those appended by registered callbacks. The next
            // BuildGestures restores them only because it reruns every callback still registered.
            Gestures.Clear();
        }

        /// <summary>
        /// After ClearGestures then BuildGestures, the collection holds the built-in entries first,
        /// then whatever each callback adds, in registration order. A callback removed before the
        /// build contributes nothing.
        /// </summary>
        public void BuildGestures()
        {
            // Built-in gestures are added before the extra callbacks run, so callbacks can see
            // them already in Gestures. Nothing here clears the collection first: calling
            // BuildGestures twice without ClearGestures adds every gesture again.
            Gestures.AddRange(GetGlobalGestures());
            // Callbacks run in the order they were registered. An exception from one stops the
            // rest and leaves Gestures partly built.
            foreach (Action item in _additionalMenuCallbacks)
            {
                // The callback gets no arguments and must reach Gestures through a reference it
                // already holds. A callback that registers or removes a callback during this loop
                // changes the List being enumerated, and the List enumerator then throws
                // InvalidOperationException.
                item();
            }
        }

        /// <summary>
        /// Returns a fresh list on every call, so rebuilding never shares view-model instances with
        /// an earlier build.
        /// </summary>
        private IEnumerable<IInputGestureViewModel> GetGlobalGestures()
        {
            // Some key combinations appear more than once on purpose, each copy guarded by a
            // predicate so that at most one applies at a time. Ctrl+X runs 7110 when key-map state
            // 1 is off and 7101 when it is on. Ctrl+V runs 7107 or 7103 the same way. Ctrl+C runs
            // 7302 when state 1 is off and 7102 when it is on. Keep each pair's predicates
            // complementary when editing.
            var list = new List<GlobalGestureViewModel>
                       {
                           new GlobalGestureViewModel
                           {
                               // Entries made with the parameterless constructor get no guard or
                               // executor from this class. Entries made with two arguments use an
                               // executor and predicate defined below. Alt+Left and Alt+Right set
                               // no Uid. Ctrl+F and Ctrl+Shift+F appear twice, once more below
                               // with FireGlobal set. Ctrl+W appears as 7201 and as 987. Ctrl+1
                               // and Ctrl+NumPad1 share Uid 6404. Alt+A, Alt+C and Alt+T also
                               // appear twice each, but their guards are not complementary key-map
                               // pairs, as noted at the predicates.
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.O,
                               Uid = 7001,
                               FireGlobal = true,
                               FireAlways = true
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.None,
                               InputGestureKey = Key.F1,
                               Uid = 7706,
                               FireGlobal = true,
                               FireAlways = true
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.B,
                               Uid = 7010,
                               FireGlobal = true 
                           },
                           new GlobalGestureViewModel(OnGlobalGestureItemExecuted, CanExecuteGoToMatchingTxferItem)
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.X,
                               Uid = 7110,
                               FireGlobal = true,
                               ShouldExecuteOnce = true,
                           },
                           new GlobalGestureViewModel(OnGlobalGestureItemExecuted, CanExecuteWindowsCutItem)
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.X,
                               Uid = 7101,
                               FireGlobal = true,
                           },
                           new GlobalGestureViewModel(OnGlobalGestureItemExecuted, CanExecuteWindowsCopyItem)
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.C,
                               Uid = 7102,
                               FireGlobal = true,
                           },
                           new GlobalGestureViewModel(OnGlobalGestureItemExecuted, CanExecuteWindowsPasteItem)
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.V,
                               Uid = 7103,
                               FireGlobal = true,
                           },
                           new GlobalGestureViewModel(OnGlobalGestureItemExecuted,CanExecuteVoidTxnItem)
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.V,
                               Uid = 7107,
                               FireGlobal = true,
                               ShouldExecuteOnce = true,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.N,
                               Uid = 7104,
                               FireGlobal = true,
                               ShouldExecuteOnce = true,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.E,
                               Uid = 7105,
                               ShouldExecuteOnce = true,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.F,
                               Uid = 7109,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control | ModifierKeys.Shift,
                               InputGestureKey = Key.F,
                               Uid = 7112,
                           },
                           new GlobalGestureViewModel(OnGlobalGestureItemExecuted, CanExecuteWindowCategoryItem)
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.H,
                               Uid = 7124,
                               FireGlobal = true,
                           },
                           new GlobalGestureViewModel(OnGlobalGestureItemExecuted, CanExecuteGarmevoCategoryItem)
                           {
                               InputGestureModifier = ModifierKeys.Control | ModifierKeys.Shift,
                               InputGestureKey = Key.H,
                               Uid = 7124,
                               FireGlobal = true,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.None,
                               InputGestureKey = Key.F11,
                               Uid = 6109,
                               FireGlobal = true
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.A,
                               Uid = 7301,
                               FireGlobal = true,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.K,
                               Uid = 7220,
                               FireGlobal = true,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.J,
                               Uid = 7310,
                               FireGlobal = true,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control |ModifierKeys.Shift,
                               InputGestureKey = Key.M,
                               Uid = 7820,
                               FireGlobal = true,
                           },
                           new GlobalGestureViewModel(OnGlobalGestureItemExecuted, CanExecuteWindowCategoryItem)
                           {
                               InputGestureModifier = ModifierKeys.Control | ModifierKeys.Shift,
                               InputGestureKey = Key.C,
                               Uid = 7302,
                               FireGlobal = true,
                           },
                           new GlobalGestureViewModel(OnGlobalGestureItemExecuted, CanExecuteGarmevoCategoryItem)
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.C,
                               Uid = 7302,
                               FireGlobal = true,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.L,
                               Uid = 7303,
                               FireGlobal = true,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.Y,
                               Uid = 7306,
                               FireGlobal = true,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.Q,
                               Uid = 7311,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.T,
                               Uid = 7304,
                               FireGlobal = true,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.W,
                               Uid = 7201,
                               FireGlobal = true,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.U,
                               Uid = 17404,
                               FireGlobal = true,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.P,
                               Uid = 7017,
                               FireGlobal = true,
                               ShouldExecuteOnce = true,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.S,
                               Uid = 103,
                               FireGlobal = true,
                               ShouldExecuteOnce = true,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.D,
                               Uid = 7106,
                               FireGlobal = true,
                               ShouldExecuteOnce = true,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.I,
                               Uid = 7121,
                               FireGlobal = true,
                               ShouldExecuteOnce = true,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.M,
                               Uid = 7108,
                               FireGlobal = true,
                               ShouldExecuteOnce = true,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.F,
                               Uid = 7109,
                               FireGlobal = true,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control|ModifierKeys.Shift,
                               InputGestureKey = Key.F,
                               Uid = 7112,
                               FireGlobal = true,
                           },
                           new GlobalGestureViewModel
                            {
                                InputGestureModifier = ModifierKeys.Control,
                                InputGestureKey = Key.G,
                                Uid = 7118,
                                ShouldExecuteOnce = true,
                                FireGlobal = true,
                            },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.W,
                               Uid = 987 
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.R,
                               Uid = 179 
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control | ModifierKeys.Shift,
                               InputGestureKey = Key.E,
                               Uid = 375 
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.NumPad1,
                               Uid = 6404,
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control|ModifierKeys.Shift,
                               InputGestureKey = Key.A,
                               Uid = 170,
                           }, 
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control | ModifierKeys.Shift,
                               InputGestureKey = Key.O,
                               Uid = 175,
                           },                          
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.D2,
                               Uid = 104
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.D1,
                               Uid = 6404
                           },  
                           new GlobalGestureViewModel
                             {
                                 InputGestureModifier = ModifierKeys.Alt,
                                 InputGestureKey = Key.Home,
                                 Uid = 7497,
                                 FireGlobal = true
                             },                    
                           new GlobalGestureViewModel
                             {
                                 InputGestureModifier = ModifierKeys.Alt,
                                 InputGestureKey = Key.C,
                                 Uid = 1000
                             },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control,
                               InputGestureKey = Key.D5,
                               Uid = 7505,
                               FireGlobal = true
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Control|ModifierKeys.Shift,
                               InputGestureKey = Key.T,
                               Uid = 160
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Alt|ModifierKeys.Control,
                               InputGestureKey = Key.U,
                               Uid = 6154,
                               FireGlobal = true
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Shift | ModifierKeys.Control,
                               InputGestureKey = Key.N,
                               Uid = 32730,
                           },
                           new GlobalGestureViewModel(OnGlobalGestureItemExecuted, CanExecuteRegisterItem)
                           {
                               InputGestureModifier = ModifierKeys.Alt,
                               InputGestureKey = Key.A,
                               Uid = 6103,
                           },
                           new GlobalGestureViewModel(OnForwardItemExecuted,CanExecuteForwardBackwardItemExecuted)
                           {
                               InputGestureModifier = ModifierKeys.Alt,
                               InputGestureKey = Key.Right,
                               FireGlobal = true
                           },
                           new GlobalGestureViewModel(OnBackwardItemExecuted,CanExecuteForwardBackwardItemExecuted)
                           {
                               InputGestureModifier = ModifierKeys.Alt,
                               InputGestureKey = Key.Left,
                               FireGlobal = true
                           },
                           new GlobalGestureViewModel{
                               InputGestureModifier = ModifierKeys.Alt,
                               InputGestureKey = Key.S,
                               Uid = 3009,                              
                               FireGlobal = true   
                           }, 
                           new GlobalGestureViewModel(OnGlobalGestureItemExecuted,CanExecuteInvestingTabItem)
                           {
                               InputGestureModifier = ModifierKeys.Alt,
                               InputGestureKey = Key.T,
                               Uid = 3083,                           
                               FireGlobal = true
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Alt,
                               InputGestureKey = Key.G,
                               Uid = 3005,
                               FireGlobal = true                               
                           },
                           new GlobalGestureViewModel(OnGlobalGestureItemExecuted,CanExecuteInvestingTabItem)
                           {
                               InputGestureModifier = ModifierKeys.Alt,
                               InputGestureKey = Key.A,
                               FireGlobal = true,
                               Uid = 3006                              
                           },
                           new GlobalGestureViewModel
                           {
                               InputGestureModifier = ModifierKeys.Alt,
                               InputGestureKey = Key.Z,
                               FireGlobal = true,
                               Uid = 3048,
                           },
                           new GlobalGestureViewModel (OnGlobalGestureItemExecuted,CanExecuteTaxPlannerItem)
                           {
                               InputGestureModifier = ModifierKeys.Alt,
                               InputGestureKey = Key.C,
                               Uid = 1122,
                               FireGlobal = true
                           },
                           new GlobalGestureViewModel (OnGlobalGestureItemExecuted,CanExecuteTaxPlannerItem)
                           {
                               InputGestureModifier = ModifierKeys.Alt,
                               InputGestureKey = Key.T,
                               Uid = 1115,
                               FireGlobal = true
                           }
                       };
            // Some Uids sit on different keys chosen by key-map state. With state 1 on, Ctrl+H
            // runs 7124 and Ctrl+Shift+C runs 7302. With it off, Ctrl+Shift+H runs 7124 and Ctrl+C
            // runs 7302. The List<GlobalGestureViewModel> is returned as
            // IEnumerable<IInputGestureViewModel> through interface covariance, so no copy is made
            // here.
            return list;
        }

        /// <summary>
        /// Shared executor for the guarded gestures. It dispatches by the gesture's Uid, so the Uid
        /// decides what runs.
        /// </summary>
        private void OnGlobalGestureItemExecuted(GlobalGestureViewModel obj)
        {
            // obj is the entry that fired, passed back by its own view model, so this one method
            // serves every guarded entry, and the entry's Uid alone selects the command.
            obj.HandleMenuUid();
        }

        /// <summary>
        /// Back and forward gestures set no Uid, because they go to navigation history rather than
        /// a menu command.
        /// </summary>
        private void OnBackwardItemExecuted(GlobalGestureViewModel obj)
        {            
            // false selects the backward direction. CQWAppManager.Instance() is fetched on every
            // press rather than stored in a field.
            CQWAppManager.Instance().HandleForwardBackward(false);
        }

        /// <summary>
        /// The view model passes itself in, but the direction comes from which handler the entry
        /// was given, so obj is not read.
        /// </summary>
        private void OnForwardItemExecuted(GlobalGestureViewModel obj)
        {
            // true selects forward. Both navigation handlers share
            // CanExecuteForwardBackwardItemExecuted as their guard.
            CQWAppManager.Instance().HandleForwardBackward(true);
        }

        /// <summary>
        /// Always true, so Alt+Left and Alt+Right are available in every state.
        /// </summary>
        private bool CanExecuteForwardBackwardItemExecuted(GlobalGestureViewModel obj)
        {
            // Unlike every other predicate here, it never reads _qMenu, so history navigation
            // still works for a manager built with a null menu.
            return true;
        }

        /// <summary>
        /// The null check comes first so a manager built without a menu returns false instead of
        /// throwing.
        /// </summary>
        private bool CanExecuteInvestingTabItem(GlobalGestureViewModel obj)
        {
            // Guards Alt+T 3083 and Alt+A 3006. When the investing tab is disabled, both become
            // unavailable together.
            return _qMenu != null && _qMenu.IsInvestingTabEnabled();
        }

        private bool CanExecuteTaxPlannerItem(GlobalGestureViewModel obj)
        {
            // Guards Alt+C 1122 and Alt+T 1115. Alt+C also has an unguarded entry, 1000. With both
            // tabs enabled, Alt+T passes this guard on 1115 and the investing guard on 3083.
            return _qMenu != null && this._qMenu.IsPlanningTabEnabled();
        }

        private bool CanExecuteRegisterItem(GlobalGestureViewModel obj)
        {
            // Guards only Alt+A 6103. When a register is open and the investing tab is enabled,
            // Alt+A passes both this guard and the one on 3006.
            return _qMenu != null && this._qMenu.IsRegisterOpen();
        }

        /// <summary>
        /// Key-map state 1 enables the Cut, Copy and Paste bindings and the state-1 variants of
        /// 7124 and 7302.
        /// </summary>
        private bool CanExecuteWindowCategoryItem(GlobalGestureViewModel obj)
        {
            // Guards Ctrl+H 7124 and Ctrl+Shift+C 7302. With a null menu, this and its negation
            // both return false, so neither key of the pair resolves to any command.
            return _qMenu != null && this._qMenu.IsKeyMapState1();
        }

        /// <summary>
        /// Must stay the exact negation of CanExecuteWindowCategoryItem so each shared key resolves
        /// to one command.
        /// </summary>
        private bool CanExecuteGarmevoCategoryItem(GlobalGestureViewModel obj)
        {
            // Guards Ctrl+Shift+H 7124 and Ctrl+C 7302, the state-off halves of the pairs above.
            // The null test stays outside the negation, so a null menu yields false, not true.
            return _qMenu != null && !this._qMenu.IsKeyMapState1();
        }

        /// <summary>
        /// False in key-map state 1, leaving Ctrl+X to the cut gesture.
        /// </summary>
        private bool CanExecuteGoToMatchingTxferItem(GlobalGestureViewModel obj)
        {
            // Same expression as CanExecuteVoidTxnItem and CanExecuteGarmevoCategoryItem, but
            // written separately. Editing one does not change the others, so each pair's
            // complement needs its own edit.
            return _qMenu != null && !this._qMenu.IsKeyMapState1();
        }

        private bool CanExecuteWindowsCutItem(GlobalGestureViewModel obj)
        {
            // Complement of CanExecuteGoToMatchingTxferItem on Ctrl+X. With a menu present,
            // exactly one of the two is true: state 1 on gives 7101, and off gives 7110.
            return _qMenu != null && this._qMenu.IsKeyMapState1();
        }

        private bool CanExecuteWindowsCopyItem(GlobalGestureViewModel obj)
        {
            // Complement of CanExecuteGarmevoCategoryItem on Ctrl+C. State 1 on gives 7102 here.
            // Off, the Ctrl+C entry guarded by the negation runs 7302.
            return _qMenu != null && this._qMenu.IsKeyMapState1();
        }

        private bool CanExecuteWindowsPasteItem(GlobalGestureViewModel obj)
        {
            // Complement of CanExecuteVoidTxnItem on Ctrl+V. If _qMenu is null, neither Ctrl+V
            // entry can execute.
            return _qMenu != null && this._qMenu.IsKeyMapState1();
        }

        /// <summary>
        /// False in key-map state 1, leaving Ctrl+V to the paste gesture.
        /// </summary>
        private bool CanExecuteVoidTxnItem(GlobalGestureViewModel obj)
        {
            // With a menu present, this is true exactly when the paste guard is false, so Ctrl+V
            // maps to one command in each state.
            return _qMenu != null && !this._qMenu.IsKeyMapState1();
        }

        /// <summary>
        /// Takes effect on the next BuildGestures. Gestures already built are not regenerated.
        /// </summary>
        public void AddAdditionalGestureGenerationCallback(Action additionalGestureCallback)
        {
            // Null is not rejected. A stored null would make BuildGestures throw
            // NullReferenceException when the loop reaches it, and callbacks after it would not
            // run.
            _additionalMenuCallbacks.Add(additionalGestureCallback);
        }

        /// <summary>
        /// List.Remove drops only the first match. A callback added twice needs two removals, and
        /// removing one that was never added does nothing.
        /// </summary>
        public void RemoveAdditionalGestureGenerationCallback(Action additionalGestureCallback)
        {
            // Delegate equality compares target and method. Passing the same delegate instance, or
            // a method group on the same target, matches an earlier registration, but a newly
            // written lambda with the same body does not.
            if (_additionalMenuCallbacks.Contains(additionalGestureCallback))
            {
                // Remove uses the same equality test as Contains, so it drops the entry the check
                // just found, the earliest one registered.
                _additionalMenuCallbacks.Remove(additionalGestureCallback);
            }
        }
    }
}
