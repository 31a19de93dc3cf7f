/*
 * Keeps favorite articles in a local SQLite table through an async connection that is opened when
 * the repository is built. Adding and deleting never throw to the caller. They write their outcome
 * to StatusMessage, so callers read that property after awaiting. Reading returns the whole table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SQLite;
using System.Threading.Tasks;

namespace JournalApp
{
    public class FavoritesRepository 
    {
        readonly SQLiteAsyncConnection conn;
        public FavoritesRepository(string dbPath)
        {
            conn = new SQLiteAsyncConnection(dbPath, storeDateTimeAsTicks: true);
            // Blocks until the table exists, so every later call can rely on it.
            conn.CreateTableAsync<ArticleListing>().Wait();
        }

        public string StatusMessage { get; set; }

        public async Task AddNewFavoriteAsync(ArticleListing item)
        {
            try
            {
                // A null item or an empty ItemId is sent to the catch below, so the caller only
                // sees the error message.
                if (item == null || string.IsNullOrEmpty(item.ItemId))
                {
                    throw new Exception("Null Item");
                }
                // Duplicates are detected by ItemId. A match leaves the table unchanged and only
                // sets a notice.
                var count = await conn.Table<ArticleListing>().Where(x => x.ItemId == item.ItemId).CountAsync();
                if (count > 0)
                {
                    this.StatusMessage = "This article has already been added to your favorites.";
                    return;
                }

                await conn.InsertAsync(item).ConfigureAwait(false);

                this.StatusMessage = "Added to Favorites!";
            }
            catch (Exception ex)
            {
                // Both database errors and the null check end up here. The exception itself is
                // discarded.
                this.StatusMessage = "Error Adding Article to Favorites.";
            }
        }

        public async Task DeleteItemFromFavorites(ArticleListing item)
        {
            try
            {
                if (item == null || string.IsNullOrEmpty(item.ItemId))
                {
                    throw new Exception("Null Item");
                }
                // sqlite-net matches the row to delete by the primary key, ItemId.
                await conn.DeleteAsync(item).ConfigureAwait(false);
                this.StatusMessage = "Removed from Favorites!";
            }
            catch (Exception ex)
            {
                this.StatusMessage = "Error Removing Article from Favorites.";
            }
        }

        public Task<List<ArticleListing>> GetAllFavoritesAsync()
        {
            return conn.Table<ArticleListing>().ToListAsync();
        }

    }
}
