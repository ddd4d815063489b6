/*
 * Builds and shows a two-level, icon-based navigation menu with a single page class. The
 * constructor fixes a MenuType and a title. On the first OnAppearing, GetMenuGroupList picks one
 * builder method by that type and assigns the returned list of named groups to menuView. Each item
 * pairs a label looked up through I18N.Current with an icon file name and an async action. The
 * action pushes either another MainMenuNewPage for a sub-menu or a report page, through
 * NavigationHelper on this page's Navigation. The page holds only two pieces of state: the menu
 * type and a flag that stops the menu from being rebuilt.
 */
using I18NPortable;
using PelvaLia.Helpers;
using PelvaLia.Models.System;
using PelvaLia.Views.Analysis.Delivery.Aging;
using PelvaLia.Views.Analysis.Delivery.Other;
using PelvaLia.Views.Analysis.Delivery.User;
using PelvaLia.Views.Analysis.Listing.Other;
using PelvaLia.Views.Analysis.Listing.Site;
using PelvaLia.Views.Analysis.Listing.User;
using PelvaLia.Views.Analysis.SalesOrder.Country;
using PelvaLia.Views.Analysis.SalesOrder.Site;
using PelvaLia.Views.Analysis.SalesOrder.User;
using PelvaLia.Views.Analysis.SKU.SKUMarketing;
using PelvaLia.Views.Analysis.Visit;
using PelvaLia.Views.EbayMsg;
using PelvaLia.Views.Listing.ListingMarketing;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PelvaLia.Views.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainMenuNewPage : ContentPage
    {
        /// <summary>
        /// Set to true after the first time OnAppearing assigns the menu. OnAppearing runs again
        /// whenever this page comes back to the top of the navigation stack, for example after a
        /// pushed sub-page is popped. Without this flag the whole group list, with new item objects
        /// and closures, would be rebuilt and reassigned on every return.
        /// </summary>
        private bool hasInitialize;
        /// <summary>
        /// Chooses which builder GetMenuGroupList uses. Only the second constructor sets it. A page
        /// made with the parameterless constructor keeps the enum's default value and passes that
        /// value through the same switch.
        /// </summary>
        private MenuType menuType;

        /// <summary>
        /// Used when no arguments are given: C# overload resolution picks this constructor over the
        /// one whose parameters are all optional. As a result, Title stays unset and menuType keeps
        /// its default value here.
        /// </summary>
        public MainMenuNewPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every sub-menu item in the main menu calls this constructor with both arguments, passing
        /// the same text it shows as its label, so the pushed page's title matches the item that
        /// was tapped. The default title is a fixed literal and does not go through I18N.
        /// </summary>
        public MainMenuNewPage(MenuType menuType = MenuType.Main, string title = "菜单")
        {
            InitializeComponent();
            Title = title;
            this.menuType = menuType;
        }

        /// <summary>
        /// The menu is built here, not in a constructor. Because the builders read I18N.Current as
        /// they run, every label and group name uses the language that is current when the page
        /// first appears. Because of hasInitialize, a language change after that point is not
        /// reflected on a page that already exists.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // This guard makes the group list a one-time assignment for the life of this page
            // instance.
            if (!hasInitialize)
            {
                // The builder returns a new list each time it is called. Assigning it before
                // setting the flag means the flag is only set once menuView has a source.
                menuView.MenuItemsSource = GetMenuGroupList(menuType);
                hasInitialize = true;
            }
        }

        /// <summary>
        /// Maps each known menu type to its builder. Any value not listed, including values added
        /// to the enum later, falls to the default branch and shows the main menu. For example,
        /// MenuType.Delivery returns three groups (eBay user, carriers, aging), while an unlisted
        /// value gives the same two groups as MenuType.Main.
        /// </summary>
        private List<MenuGroupNewEntity> GetMenuGroupList(MenuType menuType)
        {
            switch (menuType)
            {
                case MenuType.Main:
                    return GetMainMenuGroupList();
                case MenuType.AnalysisVisit:
                    return GetAnalysisVisitMenuGroupList();
                case MenuType.AnalysisListing:
                    return GetAnalysisListingMenuGroupList();
                case MenuType.AnalysisSales:
                    return GetAnalysisSalesMenuGroupList();
                case MenuType.AnalysisSKU:
                    return GetAnalysisSKUMenuGroupList();
                case MenuType.FunctionListing:
                    return GetFunctionListingMenuGroupList();
                case MenuType.Delivery:
                    return GetDeliveryMenuGroupList();
                default:
                    return GetMainMenuGroupList();
            }
        }

        /// <summary>
        /// Root menu with two groups. The Analysis group has five items, and each one pushes a new
        /// MainMenuNewPage for an analysis sub-menu type. The Function group has two items: one
        /// opens a message list page directly, and the other opens the listing-function sub-menu.
        /// Group and item order follows list order.
        /// </summary>
        private List<MenuGroupNewEntity> GetMainMenuGroupList()
        {
            var analysisMenuItemList = new List<MenuItemNewEntity>
            {
                new MenuItemNewEntity
                {
                    // The closure reads Navigation when it runs, not when the menu is built, so
                    // the push happens on this page's navigation. A new page instance is created
                    // on every tap, so tapping twice pushes two separate pages.
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new MainMenuNewPage(MenuType.AnalysisVisit, I18N.Current["Visit"]));
                    },
                    MenuText = I18N.Current["Visit"],
                    MenuIcon = "ic_analysis_visit.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        // The same localized key is used for the label and for the pushed page's
                        // title, so they always match.
                        await NavigationHelper.PushAsync(Navigation, new MainMenuNewPage(MenuType.AnalysisListing, I18N.Current["Listing"]));
                    },
                    MenuText = I18N.Current["Listing"],
                    MenuIcon = "ic_analysis_listing.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        // Opens the sales analysis sub-menu. Its groups are built by
                        // GetAnalysisSalesMenuGroupList.
                        await NavigationHelper.PushAsync(Navigation, new MainMenuNewPage(MenuType.AnalysisSales, I18N.Current["Sale"]));
                    },
                    MenuText = I18N.Current["Sale"],
                    MenuIcon = "ic_analysis_salesorder.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        // Both the title and the label are the literal "SKU" and do not pass
                        // through I18N, so they read the same in every language.
                        await NavigationHelper.PushAsync(Navigation, new MainMenuNewPage(MenuType.AnalysisSKU, "SKU"));
                    },
                    MenuText = "SKU",
                    MenuIcon = "ic_analysis_sku.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        // The label and title use the "Shipped" key, but the menu type is
                        // Delivery, whose builder is GetDeliveryMenuGroupList.
                        await NavigationHelper.PushAsync(Navigation, new MainMenuNewPage(MenuType.Delivery, I18N.Current["Shipped"]));
                    },
                    MenuText = I18N.Current["Shipped"],
                    MenuIcon = "ic_analysis_shipment.png"
                }
            };

            // Unlike the analysis items, these two do not always open another menu of the same
            // kind.
            var functionMenuItemList = new List<MenuItemNewEntity>
            {
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        // Opens a leaf page directly, with no MenuType and no title argument.
                        await NavigationHelper.PushAsync(Navigation, new EbayMsgListPage());
                    },
                    MenuText = I18N.Current["EbayMsg"],
                    MenuIcon = "ic_ebaymsg_menu.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        // This item shares its label key with the Analysis group's listing item
                        // but passes FunctionListing, so it leads to the four listing-marketing
                        // pages rather than the listing analysis groups.
                        await NavigationHelper.PushAsync(Navigation, new MainMenuNewPage(MenuType.FunctionListing, I18N.Current["Listing"]));
                    },
                    MenuText = I18N.Current["Listing"],
                    MenuIcon = "ic_function_listing.png"
                }
            };

            return new List<MenuGroupNewEntity>
            {
                new MenuGroupNewEntity
                {
                    // Group headers are localized at build time, just like the item labels.
                    MenuGroupName = I18N.Current["Analysis"],
                    MenuItemList = analysisMenuItemList
                },
                new MenuGroupNewEntity
                {
                    MenuGroupName = I18N.Current["Function"],
                    MenuItemList = functionMenuItemList
                }
            };
        }

        /// <summary>
        /// Visit analysis menu: one group of six items. Every item opens VisitTabbedPage and passes
        /// a different integer, 0 through 5, which follows the item's position in the list.
        /// Reordering the items does not change the number each one passes, so the number travels
        /// with its label, not with its position.
        /// </summary>
        private List<MenuGroupNewEntity> GetAnalysisVisitMenuGroupList()
        {
            var menuItemList = new List<MenuItemNewEntity>
            {
                new MenuItemNewEntity
                {
                    // Every visit item differs only in the integer, label and icon. The target
                    // page type is the same for all six.
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new VisitTabbedPage(0));
                    },
                    MenuText = I18N.Current["PeriodTime"],
                    MenuIcon = "ic_analysis_periodtime.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new VisitTabbedPage(1));
                    },
                    MenuText = I18N.Current["Countries"],
                    MenuIcon = "ic_analysis_country.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new VisitTabbedPage(2));
                    },
                    MenuText = I18N.Current["Devices"],
                    MenuIcon = "ic_analysis_device.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new VisitTabbedPage(3));
                    },
                    MenuText = I18N.Current["OS"],
                    MenuIcon = "ic_analysis_os.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new VisitTabbedPage(4));
                    },
                    MenuText = I18N.Current["Browsers"],
                    MenuIcon = "ic_analysis_browser.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new VisitTabbedPage(5));
                    },
                    MenuText = I18N.Current["Platform"],
                    MenuIcon = "ic_analysis_platform.png"
                },
            };

            return new List<MenuGroupNewEntity>
            {
                new MenuGroupNewEntity
                {
                    // The single group has an empty name, so this menu has no group header text,
                    // unlike the other sub-menus.
                    MenuGroupName = "",
                    MenuItemList = menuItemList
                }
            };
        }

        /// <summary>
        /// Listing analysis menu with three groups, each backed by its own tabbed page type. The
        /// eBay user group passes 0 to 3 to ListingUserTabbedPage, the site group passes 0 to 2 to
        /// ListingSiteTabbedPage, and the other group passes 0 to 1 to ListingOtherTabbedPage. The
        /// integer ranges restart at 0 for each page type.
        /// </summary>
        private List<MenuGroupNewEntity> GetAnalysisListingMenuGroupList()
        {
            var ebayUserMenuItemList = new List<MenuItemNewEntity>
            {
                new MenuItemNewEntity
                {
                    // The first two items in this group use the same icon and differ only by label
                    // key and by the integer passed.
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new ListingUserTabbedPage(0));
                    },
                    MenuText = I18N.Current["NewListing"],
                    MenuIcon = "ic_analysis_listing.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new ListingUserTabbedPage(1));
                    },
                    MenuText = I18N.Current["EndedListing"],
                    MenuIcon = "ic_analysis_listing.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new ListingUserTabbedPage(2));
                    },
                    MenuText = I18N.Current["EbaySite"],
                    MenuIcon = "ic_analysis_ebaysite.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        // Index 3 exists only in the user group. The site group's SKU item, which
                        // has the same literal label, passes 2 to a different page type.
                        await NavigationHelper.PushAsync(Navigation, new ListingUserTabbedPage(3));
                    },
                    MenuText = "SKU",
                    MenuIcon = "ic_analysis_sku.png"
                }
            };

            var ebaySiteMenuItemList = new List<MenuItemNewEntity>
            {
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        // The integers here refer to ListingSiteTabbedPage, so the same number
                        // means a different entry than in the user group above.
                        await NavigationHelper.PushAsync(Navigation, new ListingSiteTabbedPage(0));
                    },
                    MenuText = I18N.Current["NewListing"],
                    MenuIcon = "ic_analysis_listing.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new ListingSiteTabbedPage(1));
                    },
                    MenuText = I18N.Current["EndedListing"],
                    MenuIcon = "ic_analysis_listing.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new ListingSiteTabbedPage(2));
                    },
                    MenuText = "SKU",
                    MenuIcon = "ic_analysis_sku.png"
                }
            };

            var otherMenuItemList = new List<MenuItemNewEntity>
            {
                new MenuItemNewEntity
                {
                    // The GTC item below uses a literal label that does not go through I18N, while
                    // this one is localized.
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new ListingOtherTabbedPage(0));
                    },
                    MenuText = I18N.Current["EbayListType"],
                    MenuIcon = "ic_analysis_listtype.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new ListingOtherTabbedPage(1));
                    },
                    MenuText = "GTC",
                    MenuIcon = "ic_analysis_gtc.png"
                }
            };

            return new List<MenuGroupNewEntity>
            {
                new MenuGroupNewEntity
                {
                    MenuGroupName = I18N.Current["EbayUser"],
                    MenuItemList = ebayUserMenuItemList
                },
                new MenuGroupNewEntity
                {
                    MenuGroupName = I18N.Current["EbaySite"],
                    MenuItemList = ebaySiteMenuItemList
                },
                new MenuGroupNewEntity
                {
                    MenuGroupName = I18N.Current["Other"],
                    MenuItemList = otherMenuItemList
                }
            };
        }

        /// <summary>
        /// Sales analysis menu with three groups. The user group passes 0 to 3 to
        /// SalesOrderUserTabbedPage and the site group passes 0 to 1 to SalesOrderSiteTabbedPage.
        /// The country group has a single item that opens SalesOrderSiteCountryPage, which takes no
        /// index. Several labels repeat across groups, so the target page depends on which group an
        /// item sits in.
        /// </summary>
        private List<MenuGroupNewEntity> GetAnalysisSalesMenuGroupList()
        {
            var userMenuItemList = new List<MenuItemNewEntity>
            {
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        // In this group even the first item is labeled with the EbayUser key, the
                        // same key as the group header that holds it.
                        await NavigationHelper.PushAsync(Navigation, new SalesOrderUserTabbedPage(0));
                    },
                    MenuText = I18N.Current["EbayUser"],
                    MenuIcon = "ic_analysis_ebayaccount.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new SalesOrderUserTabbedPage(1));
                    },
                    MenuText = I18N.Current["EbaySite"],
                    MenuIcon = "ic_analysis_ebaysite.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new SalesOrderUserTabbedPage(2));
                    },
                    MenuText = "SKU",
                    MenuIcon = "ic_analysis_sku.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new SalesOrderUserTabbedPage(3));
                    },
                    MenuText = I18N.Current["Countries"],
                    MenuIcon = "ic_analysis_country.png"
                }
            };

            var siteMenuItemList = new List<MenuItemNewEntity>
            {
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        // This item and the next use the same labels as items 1 and 2 of the user
                        // group, but open a different page type with indices starting again at 0.
                        await NavigationHelper.PushAsync(Navigation, new SalesOrderSiteTabbedPage(0));
                    },
                    MenuText = I18N.Current["EbaySite"],
                    MenuIcon = "ic_analysis_ebaysite.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new SalesOrderSiteTabbedPage(1));
                    },
                    MenuText = "SKU",
                    MenuIcon = "ic_analysis_sku.png"
                }
            };

            // The country group holds a single item, labeled with the EbaySite key, placed under
            // the Countries header.
            var countryMenuItemList = new List<MenuItemNewEntity>
            {
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        // Creates a page that takes no arguments, so this item carries no index.
                        await NavigationHelper.PushAsync(Navigation, new SalesOrderSiteCountryPage());
                    },
                    MenuText = I18N.Current["EbaySite"],
                    MenuIcon = "ic_analysis_ebaysite.png"
                }
            };

            return new List<MenuGroupNewEntity>
            {
                new MenuGroupNewEntity
                {
                    MenuGroupName = I18N.Current["EbayUser"],
                    MenuItemList = userMenuItemList
                },
                new MenuGroupNewEntity
                {
                    MenuGroupName = I18N.Current["EbaySite"],
                    MenuItemList = siteMenuItemList
                },
                new MenuGroupNewEntity
                {
                    MenuGroupName = I18N.Current["Countries"],
                    MenuItemList = countryMenuItemList
                }
            };
        }

        /// <summary>
        /// SKU analysis menu: one group of four items, each opening SKUMarketingTabbedPage with an
        /// integer from 0 to 3 that follows the list order: most viewed, less viewed, most sold,
        /// less sold.
        /// </summary>
        private List<MenuGroupNewEntity> GetAnalysisSKUMenuGroupList()
        {
            var menuItemList = new List<MenuItemNewEntity>
            {
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        // The label keys and icons of these four items are the same ones
                        // GetFunctionListingMenuGroupList uses. Only the target page differs.
                        await NavigationHelper.PushAsync(Navigation, new SKUMarketingTabbedPage(0));
                    },
                    MenuText = I18N.Current["MostViewed"],
                    MenuIcon = "ic_analysis_mostview.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new SKUMarketingTabbedPage(1));
                    },
                    MenuText = I18N.Current["LessViewed"],
                    MenuIcon = "ic_analysis_lessview.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new SKUMarketingTabbedPage(2));
                    },
                    MenuText = I18N.Current["MostSold"],
                    MenuIcon = "ic_analysis_mostsold.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new SKUMarketingTabbedPage(3));
                    },
                    MenuText = I18N.Current["LessSold"],
                    MenuIcon = "ic_analysis_lesssold.png"
                }
            };

            return new List<MenuGroupNewEntity>
            {
                new MenuGroupNewEntity
                {
                    MenuGroupName = I18N.Current["SKUMarketing"],
                    MenuItemList = menuItemList
                }
            };
        }

        /// <summary>
        /// Listing function menu: one group of four items that reuse the SKU menu's labels and
        /// icons. Instead of one tabbed page with an index, each item constructs its own page class
        /// with no arguments. As a result, two menu entries with the same label lead to different
        /// page types depending on which sub-menu they were reached from.
        /// </summary>
        private List<MenuGroupNewEntity> GetFunctionListingMenuGroupList()
        {
            var menuItemList = new List<MenuItemNewEntity>
            {
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        // A new page object is created on every tap, so this page's state does not
                        // carry over between openings.
                        await NavigationHelper.PushAsync(Navigation, new ListingMarketingMostViewedPage());
                    },
                    MenuText = I18N.Current["MostViewed"],
                    MenuIcon = "ic_analysis_mostview.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new ListingMarketingLessViewedPage());
                    },
                    MenuText = I18N.Current["LessViewed"],
                    MenuIcon = "ic_analysis_lessview.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new ListingMarketingMostSoldPage());
                    },
                    MenuText = I18N.Current["MostSold"],
                    MenuIcon = "ic_analysis_mostsold.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new ListingMarketingLessSoldPage());
                    },
                    MenuText = I18N.Current["LessSold"],
                    MenuIcon = "ic_analysis_lesssold.png"
                }
            };

            return new List<MenuGroupNewEntity>
            {
                new MenuGroupNewEntity
                {
                    // The header uses a different key from the SKU menu's header, even though the
                    // items look the same.
                    MenuGroupName = I18N.Current["ListingMarketing"],
                    MenuItemList = menuItemList
                }
            };
        }

        /// <summary>
        /// Delivery menu with three groups. The eBay user group passes 0 or 1 to
        /// DeliveryUserTabbedPage. The carrier group has one item that opens
        /// DeliveryCarrierShippingPage with no index. The aging group passes 0 to 2 to
        /// DeliveryAgingTabbedPage.
        /// </summary>
        private List<MenuGroupNewEntity> GetDeliveryMenuGroupList()
        {
            var ebayUserMenuItemList = new List<MenuItemNewEntity>
            {
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new DeliveryUserTabbedPage(0));
                    },
                    MenuText = I18N.Current["Carriers"],
                    MenuIcon = "ic_analysis_carrier.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        // The ShippingMethod label key appears again in the carrier group below,
                        // but there it opens a separate page class.
                        await NavigationHelper.PushAsync(Navigation, new DeliveryUserTabbedPage(1));
                    },
                    MenuText = I18N.Current["ShippingMethod"],
                    MenuIcon = "ic_analysis_shipping.png"
                }
            };

            var carrierMenuItemList = new List<MenuItemNewEntity>
            {
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new DeliveryCarrierShippingPage());
                    },
                    MenuText = I18N.Current["ShippingMethod"],
                    MenuIcon = "ic_analysis_shipping.png"
                }
            };

            // The aging labels join a fixed number with the localized Day text. For example, the
            // first item reads "7 " followed by the translation of Day. The numbers 7, 14 and 30
            // are written only in the label text. The page receives only the index 0, 1 or 2, so
            // changing a number here does not change what the page is given.
            var agingMenuItemList = new List<MenuItemNewEntity>
            {
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new DeliveryAgingTabbedPage(0));
                    },
                    MenuText = "7 " + I18N.Current["Day"],
                    MenuIcon = "ic_analysis_deliverytime.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        await NavigationHelper.PushAsync(Navigation, new DeliveryAgingTabbedPage(1));
                    },
                    MenuText = "14 " + I18N.Current["Day"],
                    MenuIcon = "ic_analysis_deliverytime.png"
                },
                new MenuItemNewEntity
                {
                    ClickedAction = async () =>
                    {
                        // Index 2 pairs with the 30-day label. Adding a fourth aging item would
                        // require the next integer and a label written by hand in the same way.
                        await NavigationHelper.PushAsync(Navigation, new DeliveryAgingTabbedPage(2));
                    },
                    MenuText = "30 " + I18N.Current["Day"],
                    MenuIcon = "ic_analysis_deliverytime.png"
                }
            };

            return new List<MenuGroupNewEntity>
            {
                new MenuGroupNewEntity
                {
                    // The group order here sets the top-to-bottom order shown: eBay user,
                    // carriers, aging.
                    MenuGroupName = I18N.Current["EbayUser"],
                    MenuItemList = ebayUserMenuItemList
                },
                new MenuGroupNewEntity
                {
                    MenuGroupName = I18N.Current["Carriers"],
                    MenuItemList = carrierMenuItemList
                },
                new MenuGroupNewEntity
                {
                    MenuGroupName = I18N.Current["Aging"],
                    MenuItemList = agingMenuItemList
                }
            };
        }
    }
}
