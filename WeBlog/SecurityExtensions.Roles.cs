/*
 * Role checks on IPrincipal that gate blog actions. They cover single-role tests, combined rules
 * for creating, editing and deleting posts, a display-name lookup and a test against several
 * roles.
 */
using System.Security.Principal;
using System.Web;
using WeBlog.Models;

public static partial class SecurityExtensions
{
    public static bool IsAdmin(this IPrincipal user)
    {
        return user.IsInRole("Admin");
    }

    public static bool IsEditor(this IPrincipal user)
    {
        return user.IsInRole("Editor");
    }

    public static bool IsAuthor(this IPrincipal user)
    {
        return user.IsInRole("Author");
    }

    public static bool IsSubscriber(this IPrincipal user)
    {
        return user.IsInRole("Subscriber");
    }

    public static bool IsContributor(this IPrincipal user)
    {
        return user.IsInRole("Contributor");
    }

    public static bool CanCreatePost(this IPrincipal user)
    {
        return IsAdmin(user) || IsEditor(user) || IsAuthor(user);
    }

    public static bool CanEditPost(this IPrincipal user, Post post)
    {
        // Admins and editors may edit any post. Authors may edit only their own, matched when the
        // login name equals the post author's email, and everyone else may edit none.
        if (IsAdmin(user) || IsEditor(user))
            return true;
        else if (IsAuthor(user))
            return user.Identity.Name == post.Author.Email;
        else
            return false;
    }

    public static bool CanDeletePost(this IPrincipal user)
    {
        if (IsAdmin(user) || IsEditor(user))
            return true;

        return false;
    }

    public static string FullName(this IPrincipal user) 
    { 
        // Uses the User stored in session under "User" when a request, a session and that entry
        // all exist; otherwise it falls back to the identity name.
        if (HttpContext.Current != null) 
        { 
            if (HttpContext.Current.Session != null) 
            { 
                if (HttpContext.Current.Session["User"] != null) 
                { 
                    return ((User)HttpContext.Current.Session["User"]).FullName; 
                } 
            } 
        } 
        return user.Identity.Name; 
    }
    public static bool InAnyRole(this IPrincipal user, params string[] roles)
    {
        // Stops at the first matching role; an empty list returns false.
        foreach (string role in roles)
            if (user.IsInRole(role))
                return true;
        return false;
    }
}
