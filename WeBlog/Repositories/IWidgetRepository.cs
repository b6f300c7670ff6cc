/*
 * Repository contract for stored Widget settings that adds only a lookup by id.
 */
using System;
using WeBlog.Models;

namespace WeBlog.Repositories
{
    public interface IWidgetRepository : IRepository<Widget>, IDisposable
    {
        Widget FindById(int id);
    }
}
