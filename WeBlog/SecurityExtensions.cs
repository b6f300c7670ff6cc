/*
 * Extension methods on IPrincipal that turn role membership and identity name into per-action
 * permission checks. The edit checks for comments, categories, links and menus need Admin or
 * Editor. Deleting a category, link or menu needs Admin only. Comment management also admits
 * Author. User checks compare the principal's name with the user's Email, so a user may edit their
 * own account but never delete it.
 */
using System.Security.Principal;
using WeBlog.Models;

public static partial class SecurityExtensions
{
	// comment permissions
	
	public static bool CanEditComment(this IPrincipal user)
	{
		return UserIsAdministratorOrEditor(user);
	}
	
	public static bool CanManageComment(this IPrincipal user)
	{
		return
			user.IsInRole(Role.Admin) ||
			user.IsInRole(Role.Author) ||
			user.IsInRole(Role.Editor);
	}

	
	// user permissions
	
	public static bool CanEditUser(this IPrincipal user, User editedUser)
	{
		// A user may edit the account whose Email matches their identity name; Admins may edit any
		// account.
		return user.Identity.Name == editedUser.Email || user.IsInRole(Role.Admin);
	}

	public static bool CanDeleteUser(this IPrincipal user, User deletedUser)
	{
		// A null target, or a target whose Email equals the caller's name, is refused, so an Admin
		// cannot delete their own account.
		return  null != deletedUser && user.Identity.Name != deletedUser.Email && user.IsInRole(Role.Admin);
	}

	public static bool CanCreateUser(this IPrincipal user)
	{
		return user.IsInRole(Role.Admin);
	}




	// category permissions

	public static bool CanEditCategory(this IPrincipal user)
	{
		return UserIsAdministratorOrEditor(user);
	}

	public static bool CanDeleteCategory(this IPrincipal user)
	{
		return user.IsInRole(Role.Admin);
	}


	// link permissions
	public static bool CanEditLink(this IPrincipal user)
	{
		return UserIsAdministratorOrEditor(user);
	}

	public static bool CanDeleteLink(this IPrincipal user)
	{
		return user.IsInRole(Role.Admin);
	}

	
	// menu permissions
	public static bool CanEditMenu(this IPrincipal user)
	{
		return UserIsAdministratorOrEditor(user);
	}

	public static bool CanDeleteMenu(this IPrincipal user)
	{
		return user.IsInRole(Role.Admin);
	}




	#region utility
	// private utility methods

	private static bool UserIsAdministratorOrOwnsPost(IPrincipal user, Post post)
	{
		// A null user or post gives false. Otherwise the post's author, matched by email, or any
		// Admin or Editor qualifies.
		if (user == null || post == null)
			return false;

		return
			user.Identity.Name == post.Author.Email ||
			user.IsInRole(Role.Admin) ||
			user.IsInRole(Role.Editor);
	}

	private static bool UserIsAdministratorOrEditor(IPrincipal user)
	{
		return
			user.IsInRole(Role.Admin) ||
			user.IsInRole(Role.Editor);
	}

	#endregion

}
