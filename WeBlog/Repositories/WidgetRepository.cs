/*
 * Repository over the WidgetSettings set of its own WeBlogContext. Find, Add, Delete and Attach
 * only stage work in that context, and nothing reaches the database until Save is called. Dispose
 * releases the context.
 */
using System.Data;
using System.Linq;
using WeBlog.DataContext;
using WeBlog.Models;

namespace WeBlog.Repositories
{
    public class WidgetRepository : IWidgetRepository
    {
        readonly WeBlogContext _context;

        public WidgetRepository()
        {
            _context = new WeBlogContext();
        }

        public IQueryable<Widget> FindAll()
        {
            return _context.WidgetSettings;
        }

        public Widget FindById(int id)
        {
            return _context.WidgetSettings.SingleOrDefault(x => x.WidgetId == id);
        }

        public void Delete(Widget entity)
        {
            _context.WidgetSettings.Remove(entity);
        }

        public void Add(Widget entity)
        {
            _context.WidgetSettings.Add(entity);
        }

        public void Attach(Widget entity)
        {
            _context.WidgetSettings.Attach(entity);
            // Attach alone tracks the widget as unchanged. Marking it Modified makes the next Save
            // write all its columns as an update.
            _context.Entry(entity).State = EntityState.Modified;
        }

        public int Save()
        {
            return _context.SaveChanges();
        }

        public void Dispose()
        {
            _context.Dispose();
        }
    }
}
