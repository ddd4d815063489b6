/*
 * Shared base for view models: it exposes localized strings through I18N, raises property-change
 * notifications from lambda expressions, and holds the list-loading state used by list screens.
 * LoadStatus drives the list footer: setting it re-raises FooterText and FooterSize, whose getters
 * derive their values from the status. CheckResultData turns a service result into either data or
 * null and updates the load state along the way.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using I18NPortable;
using PelvaLia.Helpers;
using PelvaLia.Models;
using Xamarin.Forms;

namespace PelvaLia.ViewModels
{
    public abstract class BaseViewModel : BindableObject
    {
        /// <summary>
        /// Always reads the current I18N instance. LoadLocale raises a change for this property so
        /// that bindings re-read every string after the locale switch.
        /// </summary>
        public II18N LocalResources => I18N.Current;

        public void LoadLocale(string locale)
        {
            I18N.Current.Locale = locale;
            OnPropertyChanged("LocalResources");
        }

        public virtual void InitializeAsync()
        {
            LoggerHelper.Current.Debug($"{this.GetType().Namespace}.{this.GetType().Name}-InitializeAsync-ThreadID:{Thread.CurrentThread.ManagedThreadId}");
        }

        /// <summary>
        /// When a user is currently selected, meaning its key is not Guid.Empty, a new one-item
        /// list with that key is returned; otherwise the full stored key list for the signed-in
        /// user is returned.
        /// </summary>
        public List<Guid> CurrentSelectedEbayMsgKeyList
        {
            get
            {
                if (AppPreferences.CurrentSelectedEbayUser.EbayUserKey != Guid.Empty)
                {
                    return new List<Guid>() { AppPreferences.CurrentSelectedEbayUser.EbayUserKey };
                }
                else
                {
                    return UserInfoPreferences.EbayUserKeyList;
                }
            }
        }

        /// <summary>
        /// Read once from preferences when the view model is constructed.
        /// </summary>
        public string MsCCode { get; set; } = UserInfoPreferences.MsCCode;

        private bool hasData = true;
        public bool HasData
        {
            get => hasData;
            set
            {
                hasData = value;

                RaisePropertyChanged(() => HasData);
            }
        }

        private LoadMoreStatus loadStatus = LoadMoreStatus.Default;
        public LoadMoreStatus LoadStatus
        {
            get => loadStatus;

            set
            {
                // FooterText and FooterSize are assigned only to trigger their change
                // notifications. Their setters ignore the value, and their getters compute the
                // real text and size from the new status.
                loadStatus = value;
                FooterText = "";
                FooterSize = 0;
                RaisePropertyChanged(() => LoadStatus);
            }
        }

        public double FooterSize
        {
            get
            {
                // The end, empty, failure and no-permission states get a footer of 50; every other
                // state gets 0, including the two version states even though FooterText has
                // messages for them.
                switch (LoadStatus)
                {
                    case LoadMoreStatus.StausNodata:
                    case LoadMoreStatus.StausFail:
                    case LoadMoreStatus.StausEnd:
                    case LoadMoreStatus.StausError:
                    case LoadMoreStatus.StausNoPermission:
                        return 50;
                    default:
                        return 0;
                }
            }

            set
            {
                RaisePropertyChanged(() => FooterSize);
            }
        }


        public string FooterText
        {
            get
            {
                switch (LoadStatus)
                {
                    case LoadMoreStatus.StausNodata:
                        return I18N.Current["StausNodata"];
                    // StausFail and StausError show the same error string.
                    case LoadMoreStatus.StausFail:
                        return I18N.Current["StausError"];
                    case LoadMoreStatus.StausEnd:
                        return I18N.Current["StausEnd"];
                    case LoadMoreStatus.StausError:
                        return I18N.Current["StausError"];
                    case LoadMoreStatus.StausNoPermission:
                        return I18N.Current["PleaseUpgradeToProfessionalVersion"];
                    case LoadMoreStatus.StausNewVersionToBeAvailbe:
                        return I18N.Current["NewVersionToBeAvailbe"];
                    case LoadMoreStatus.StausPleaseUpgradeToNewVersion:
                        return I18N.Current["PleaseUpgradeToNewVersion"];
                    default:
                        return "";
                }
            }

            set
            {
                RaisePropertyChanged(() => FooterText);
            }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                isBusy = value;

                RaisePropertyChanged(() => IsBusy);
            }
        }

        private bool canLoadMore;
        public bool CanLoadMore
        {
            get => canLoadMore;

            set
            {
                canLoadMore = value;

                RaisePropertyChanged(() => CanLoadMore);
            }
        }

        /// <summary>
        /// Takes a lambda such as () =&gt; IsBusy and raises the change under that member's name,
        /// so renaming a property keeps its notification in step with the new name.
        /// </summary>
        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var name = GetMemberInfo(property).Name;
            OnPropertyChanged(name);
        }


        private bool noData = false;
        public bool NoData
        {
            get => noData;
            set
            {
                noData = value;

                RaisePropertyChanged(() => NoData);
            }
        }


        private bool noPermission = false;
        public bool NoPermission
        {
            get => noPermission;
            set
            {
                noPermission = value;

                RaisePropertyChanged(() => NoPermission);
            }
        }

        /// <summary>
        /// Success with data returns the data unchanged. Success without data stops further loading
        /// and marks the list as empty. Failure logs the message and marks an error but leaves
        /// CanLoadMore as it was. Callers must treat null as nothing to show.
        /// </summary>
        public T CheckResultData<T>(ResultData<T> result) where T : class, new()
        {
            if (result.IsSuccess)
            {
                if (result.Data == null)
                {
                    CanLoadMore = false;
                    LoadStatus = LoadMoreStatus.StausNodata;
                    return null;
                }
                else
                {
                    return result.Data;
                }
            }
            else
            {
                LoggerHelper.Current.Error(result.Message);
                LoadStatus = LoadMoreStatus.StausError;
                return null;
            }
        }

        private MemberInfo GetMemberInfo(Expression expression)
        {
            MemberExpression memberExpression;
            var lambdaExpression = (LambdaExpression)expression;

            // A conversion in the lambda body wraps the member access in a UnaryExpression, so it
            // is unwrapped first. Any body that is not a member access throws an
            // InvalidCastException.
            if (lambdaExpression.Body is UnaryExpression)
            {
                memberExpression = (MemberExpression)((UnaryExpression)lambdaExpression.Body).Operand;
            }
            else
            {
                memberExpression = (MemberExpression)lambdaExpression.Body;
            }

            return memberExpression.Member;
        }
    }
}
