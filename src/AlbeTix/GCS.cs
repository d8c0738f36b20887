// StoreInventorySerializer names this namespace in a using; nothing is used from it.
namespace AlbeTix.GCS
{
}
