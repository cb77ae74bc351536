/*
 * Defines a WPF notification control that shows its items from an observable Contents collection
 * and keeps each item registered as a logical child of the control. Setting Description adds a
 * content item for the new value and removes the one built for the previous value. OriginalType
 * remembers the last type that was set, so confirming can show Information and unconfirming can
 * bring back the earlier type. Changes to Type, IsAutoOpen and IsActive are passed on to listeners
 * through plain CLR events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Norlebex.General.Core;

namespace Norlebex.TelviTro.Platform.Library.Presentation.Controls.Notifications
{
    /// <summary>
    /// Elements nested inside the control in XAML are added to Contents.
    /// </summary>
    [System.Windows.Markup.ContentProperty("Contents")]
    public class Notification : Control
    {
        /// <summary>
        /// The field is readonly, so the CollectionChanged handler attached in the constructor
        /// always stays on the one collection the control exposes.
        /// </summary>
        private readonly ObservableCollection<NotificationContent> _contents;

        public Notification()
        {
            _contents = new ObservableCollection<NotificationContent>();
            // Type's default value of Information does not run OnTypeChanged, so OriginalType is
            // seeded here instead.
            OriginalType = Type;
            // This subscription keeps the logical tree matched to the collection from the first
            // item onward, including items added from XAML.
            _contents.CollectionChanged += OnContentsCollectionChanged;
        }

        public ObservableCollection<NotificationContent> Contents
        {
            get
            {
                return _contents;
            }
        }

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(object), typeof(Notification),
                new FrameworkPropertyMetadata(null));

        public object Title
        {
            get { return (object)this.GetValue(TitleProperty); }
            set { this.SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Each change to this value replaces its content item in Contents through
        /// OnDescriptionChanged.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof(object), typeof(Notification),
                new FrameworkPropertyMetadata(null, OnDescriptionChanged));

        public object Description
        {
            get { return (object)this.GetValue(DescriptionProperty); }
            set { this.SetValue(DescriptionProperty, value); }
        }

        private static void OnDescriptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var notification = d as Notification;
            if (notification != null)
                notification.AddNotificationContent(notification, e);
        }

        /// <summary>
        /// The instance method is called with the notification itself as its argument. It removes
        /// the item built for the old description before adding one for the new value, so clearing
        /// Description to null only removes that item.
        /// </summary>
        private void AddNotificationContent(Notification notification, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                // The == operator on object compares references, so only an item holding that
                // exact old object is found.
                var content = notification.Contents.FirstOrDefault(n => n.Description == e.OldValue);
                if (content != null)
                    notification.Contents.Remove(content);
            }
            if (e.NewValue != null)
            {
                notification.Contents.Add(new NotificationContent { Description = e.NewValue });
            }
        }

        /// <summary>
        /// Holds the type that applies when the notification is not confirmed. OnIsConfirmedChanged
        /// reads it to restore Type.
        /// </summary>
        public IndicatorType OriginalType { get; set; }

        public static readonly DependencyProperty TypeProperty =
            DependencyProperty.Register("Type", typeof(IndicatorType), typeof(Notification),
                new FrameworkPropertyMetadata(IndicatorType.Information,
                    OnTypeChanged));

        /// <summary>
        /// Any change to Type, including one made in OnIsConfirmedChanged, overwrites OriginalType
        /// before TypeChanged is raised.
        /// </summary>
        private static void OnTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Notification)d).OriginalType = ((Notification)d).Type;
            ((Notification)d).TypeChanged.Notify(d, EventArgs.Empty);
        }

        public event EventHandler TypeChanged;

        public IndicatorType Type
        {
            get { return (IndicatorType)this.GetValue(TypeProperty); }
            set { this.SetValue(TypeProperty, value); }
        }

        public static readonly DependencyProperty IsAutoOpenProperty =
            DependencyProperty.Register("IsAutoOpen", typeof(bool), typeof(Notification),
                new FrameworkPropertyMetadata(false, OnIsAutoOpenChanged));

        private static void OnIsAutoOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Notification)d).IsAutoOpenChanged.Notify(d, EventArgs.Empty);
        }

        public event EventHandler IsAutoOpenChanged;

        public bool IsAutoOpen
        {
            get { return (bool)this.GetValue(IsAutoOpenProperty); }
            set { this.SetValue(IsAutoOpenProperty, value); }
        }

        public static readonly DependencyProperty IsConfirmableProperty =
            DependencyProperty.Register("IsConfirmable", typeof(bool), typeof(Notification),
                new FrameworkPropertyMetadata(false));

        public bool IsConfirmable
        {
            get { return (bool)this.GetValue(IsConfirmableProperty); }
            set { this.SetValue(IsConfirmableProperty, value); }
        }

        /// <summary>
        /// Because the property binds two-way by default, a confirmation made in the control's
        /// template is written back to the bound source.
        /// </summary>
        public static readonly DependencyProperty IsConfirmedProperty =
            DependencyProperty.Register("IsConfirmed", typeof(bool), typeof(Notification),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsConfirmedChanged));

        private static void OnIsConfirmedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var notification = d as Notification;
            if (notification != null)
            {
                var type = notification.OriginalType;
                notification.Type = notification.IsConfirmed ? IndicatorType.Information : type;
                // This line is needed because setting Type just above runs OnTypeChanged, which
                // replaced OriginalType with the displayed value.
                notification.OriginalType = type;
            }
        }

        public bool IsConfirmed
        {
            get { return (bool)this.GetValue(IsConfirmedProperty); }
            set { this.SetValue(IsConfirmedProperty, value); }
        }

        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(Notification),
            new FrameworkPropertyMetadata(true, OnIsActiveChanged));

        /// <summary>
        /// This handler only raises IsActiveChanged; it does not change any other state on the
        /// control.
        /// </summary>
        private static void OnIsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Notification)d).IsActiveChanged.Notify(d, EventArgs.Empty);
        }

        public event EventHandler IsActiveChanged;

        public bool IsActive
        {
            get { return (bool)this.GetValue(IsActiveProperty); }
            set { this.SetValue(IsActiveProperty, value); }
        }

        public static readonly DependencyProperty IsClickableProperty =
                DependencyProperty.Register("IsClickable", typeof(bool), typeof(Notification),
                    new PropertyMetadata(true));

        public bool IsClickable
        {
            get { return (bool)this.GetValue(IsClickableProperty); }
            set { this.SetValue(IsClickableProperty, value); }
        }

        /// <summary>
        /// A Replace change has both OldItems and NewItems, so the old items are removed as logical
        /// children before the new ones are added.
        /// </summary>
        private void OnContentsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                RemoveChildContent(e.OldItems);
            if (e.NewItems != null)
                AddChildContent(e.NewItems);
        }

        private void AddChildContent(IList items)
        {
            // The foreach casts each item to NotificationContent, and null entries are skipped.
            foreach (NotificationContent item in items)
            {
                if (item != null)
                    this.AddLogicalChild(item);
            }
        }

        private void RemoveChildContent(IEnumerable items)
        {
            foreach (NotificationContent item in items)
            {
                if (item != null)
                    this.RemoveLogicalChild(item);
            }
        }

        /// <summary>
        /// The logical tree is read straight from Contents, matching the children that are added
        /// and removed in the collection handler.
        /// </summary>
        protected override IEnumerator LogicalChildren
        {
            get
            {
                foreach (NotificationContent element in _contents)
                    yield return element;
            }
        }

    }
}
