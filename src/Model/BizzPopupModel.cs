/*
 * Three classes hold process-wide static selections for category, township and brand filters. Each
 * starts at ID "0" with an "All ..." name, and any write is seen by every reader.
 */
namespace TelmeNo.Model
{
    class CategoryPopupModel
    {
        public static string selectedCategoryID = "0";
        public static string selectedCategoryName = "All Categories";
    }

    class TownshipPopupModel
    {
        public static string selectedTownshipID="0";
        public static string selectedTownshipName = "All Townships";
    }

    class BrandPopupModel
    {
        public static string selectedBrandID="0";
        public static string selectedBrandName = "All Brands";
    }
}
