/*
 * Handles the account pages. Signing in issues a forms-ticket cookie that carries the user's roles
 * and keeps the User in session. Registration and admin creation add users through the repository,
 * and the edit actions copy form values onto the loaded User before calling Save. The form checks
 * in CheckNewPassword and CheckEmailUnused only add ModelState errors, so each POST action calls
 * them before it tests ModelState.IsValid and saves. Status messages go into TempData and are
 * followed by a redirect, so they survive into the next request.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using WeBlog.Models;
using WeBlog.Repositories;
using WeBlog.Resources;
using WeBlog.Services;

namespace WeBlog.Controllers
{
    /// <summary>
    /// Signing in and out, registration and its activation, lost names and passwords, the user's
    /// own account and, for admins, every account.
    /// </summary>
    public class AccountController : ApplicationController
    {
        /// <summary>
        /// The actions change the users this repository returns in place and then call Save on it.
        /// Every action that changes a user ends that way.
        /// </summary>
        private readonly IUserRepository _userRepository;
        private readonly IEmailService _emailService;

        public AccountController(IUserRepository userRepository, IEmailService emailService)
        {
            _userRepository = userRepository;
            _emailService = emailService;
        }

        #region Log on and off

        public ActionResult LogOn()
        {
            return View(new LogOnModel());
        }

        [HttpPost]
        public ActionResult LogOn(LogOnModel model, string returnUrl)
        {
            if (ModelState.IsValid)
            {
                // An unknown email gives null here and falls through to the same generic failure
                // message as a wrong password.
                var user = _userRepository.FindByEmail(model.Email);
                // Unactivated accounts are refused like a wrong password.
                if (user != null && user.Activated && user.Validate(model.Password))
                {
                    // Also keeps the hash Validate may have renewed.
                    user.LastLoginTime = DateTime.Now;
                    _userRepository.Save();
                    SignIn(user, model.RememberMe);

                    // The redirect target is used only when Url.IsLocalUrl accepts it. Otherwise,
                    // including a null or empty returnUrl, the user goes to the post index.
                    if (Url.IsLocalUrl(returnUrl))
                        return Redirect(returnUrl);
                    return RedirectToAction("Index", "Post");
                }

                // The empty key makes this a model-level error, so it appears in the validation
                // summary rather than beside a field.
                ModelState.AddModelError("", Strings.Account_LoginFailure);
            }

            return View(model);
        }

        public ActionResult LogOff()
        {
            // Clears the forms cookie. The session's User is removed as well, because SignIn
            // stored it there and it would otherwise outlive the ticket.
            FormsAuthentication.SignOut();
            Session.Remove("User");
            return RedirectToAction("Index", "Post");
        }

        /// <summary>
        /// The forms ticket carries the user's roles for AuthorizationModule; the session holds the
        /// user.
        /// </summary>
        private void SignIn(User user, bool persistent)
        {
            // Version 1 ticket named by the email, expiring after the configured forms timeout.
            // The user-data field holds the roles joined with commas, so two roles A and B give
            // "A,B".
            var ticket = new FormsAuthenticationTicket(1, user.Email, DateTime.Now, DateTime.Now.Add(FormsAuthentication.Timeout), persistent, string.Join(",", user.GetRoles()));
            // HttpOnly keeps page scripts from reading the cookie.
            var cookie = new HttpCookie(FormsAuthentication.FormsCookieName, FormsAuthentication.Encrypt(ticket)) { HttpOnly = true };
            // Without Expires this is a session cookie that the browser drops when it closes. A
            // persistent cookie lasts until the ticket expires.
            if (persistent)
                cookie.Expires = ticket.Expiration;
            Response.Cookies.Add(cookie);
            Session["User"] = user;
        }

        #endregion

        #region Registration

        public ActionResult Register()
        {
            // Both the GET and the POST action refuse while open registration is off, so posting
            // the form directly is refused too.
            if (!Application.Configuration.AllowOpenRegistration)
                return PermissionDenied();

            return View(new RegisterModel());
        }

        [HttpPost]
        public ActionResult Register(RegisterModel model)
        {
            if (!Application.Configuration.AllowOpenRegistration)
                return PermissionDenied();

            // Both checks only add errors, so every problem in the form is reported together.
            // Passing 0 makes any account that already holds the email a clash, unless that
            // account's UserId is 0.
            CheckNewPassword(model.Password, model.ConfirmPassword, "Password");
            CheckEmailUnused(model.Email, 0);

            if (!ModelState.IsValid)
                return View(model);

            // Self-registered users get the Subscriber role. Unlike Create, this action does not
            // set Activated.
            var user = new User
            {
                FirstName = model.FirstName,
                LastName = model.LastName,
                Email = model.Email,
                Password = model.Password,
                RoleFlag = RoleValues.Subscriber
            };
            // The user is saved before the mail is sent, so an exception while saving means no
            // mail goes out.
            _userRepository.Add(user);
            _userRepository.Save();

            // The mail holds the Account/Activate link.
            _emailService.SendRegistrationMail(user);
            TempData.SetStatusMessage(Strings.Account_CredentialsSent);
            return RedirectToAction("LogOn");
        }

        public ActionResult Activate(int id)
        {
            var user = _userRepository.FindById(id);
            if (user == null)
                return NotFound();

            // A second call on an account that is already active saves nothing and sends no mail,
            // but it still shows the saved message.
            if (!user.Activated)
            {
                user.Activated = true;
                _userRepository.Save();
                _emailService.SendAccountActivatedMail(user);
            }

            TempData.SetStatusMessage(Strings.Account_SavedSuccessfully);
            return RedirectToAction("LogOn");
        }

        #endregion

        #region Forgotten names and passwords

        public ActionResult ForgotUsername()
        {
            return View();
        }

        [HttpPost]
        public ActionResult ForgotUsername(string email)
        {
            // The lookup is the same one used at log-on. An unknown address is reported on the
            // email field, and no mail is sent.
            var user = _userRepository.FindByEmail(email);
            if (user == null)
            {
                ModelState.AddModelError("email", Strings.Account_EmailUnknown);
                return View();
            }

            _emailService.SendForgotUsernameMail(user);
            TempData.SetStatusMessage(Strings.Account_ForgotUsernameEmailSent);
            return RedirectToAction("LogOn");
        }

        public ActionResult ForgotPassword()
        {
            return View();
        }

        [HttpPost]
        public ActionResult ForgotPassword(string email)
        {
            var user = _userRepository.FindByEmail(email);
            if (user == null)
            {
                ModelState.AddModelError("email", Strings.Account_EmailUnknown);
                return View();
            }

            // ResetPassword gives back the new password. That value is mailed only after Save has
            // run.
            var password = user.ResetPassword();
            _userRepository.Save();
            _emailService.SendResetPasswordMail(user, password);
            TempData.SetStatusMessage(Strings.Account_ResetPasswordEmailSent);
            return RedirectToAction("LogOn");
        }

        #endregion

        #region Own account

        [Authorize]
        public ActionResult MyAccount()
        {
            // The account is looked up again by CurrentUser.UserId, not taken from the session
            // copy.
            return View(new MyAccountFormViewModel(_userRepository, _userRepository.FindById(CurrentUser.UserId)));
        }

        [Authorize, HttpPost]
        public ActionResult MyAccount(FormCollection form)
        {
            var user = _userRepository.FindById(CurrentUser.UserId);
            var viewModel = new MyAccountFormViewModel(_userRepository, user);
            // The view model is first built from the stored user, then TryUpdateModel overwrites
            // it with posted values. Unlike UpdateModel, it records binding failures in ModelState
            // instead of throwing.
            TryUpdateModel(viewModel);

            // The user's own id is excluded, so keeping one's current email is not a clash.
            CheckEmailUnused(viewModel.Email, user.UserId);
            // The old password is asked for only when a new one is being entered.
            if (viewModel.IsPasswordBeingChanged())
            {
                if (!user.Validate(viewModel.OldPassword))
                    ModelState.AddModelError("OldPassword", Strings.Account_LoginFailure);
                CheckNewPassword(viewModel.NewPassword, viewModel.ConfirmNewPassword, "NewPassword");
            }

            if (!ModelState.IsValid)
                return View(viewModel);

            // The role is not the user's to change here.
            var emailChanged = user.Email != viewModel.Email;
            user.FirstName = viewModel.FirstName;
            user.LastName = viewModel.LastName;
            user.Email = viewModel.Email;
            if (viewModel.IsPasswordBeingChanged())
                user.Password = viewModel.NewPassword;
            _userRepository.Save();

            // The session copy is replaced so that pages reading Session["User"] show the new
            // names at once.
            Session["User"] = user;
            // A new ticket is needed only when the email changed, because SignIn names the ticket
            // by the email. It is issued as non-persistent even if the user had asked to be
            // remembered.
            if (emailChanged)
                SignIn(user, false);

            TempData.SetStatusMessage(Strings.Account_SavedSuccessfully);
            return RedirectToAction("MyAccount");
        }

        [Authorize]
        public ActionResult ChangePassword()
        {
            return View(new ChangePasswordViewModel());
        }

        [Authorize, HttpPost]
        public ActionResult ChangePassword(ChangePasswordViewModel model)
        {
            var user = _userRepository.FindById(CurrentUser.UserId);
            // The old password is checked only when the model bound without errors.
            // CheckNewPassword runs in every case, so mismatch and length errors appear alongside
            // binding errors.
            if (ModelState.IsValid && !user.Validate(model.Password))
                ModelState.AddModelError("Password", Strings.Account_LoginFailure);
            CheckNewPassword(model.NewPassword, model.ConfirmNewPassword, "NewPassword");

            if (!ModelState.IsValid)
                return View(model);

            user.Password = model.NewPassword;
            _userRepository.Save();
            TempData.SetStatusMessage(Strings.Account_PasswordChangedSuccessfully);
            return RedirectToAction("MyAccount");
        }

        #endregion

        #region Managing accounts

        [WeBlogAuthorize(Role.Admin)]
        public ActionResult Manage(GridSettings settings)
        {
            // Roles are set before UpdateModel binds the posted values. UpdateModel throws if
            // binding fails.
            var viewModel = new ManageAccountsViewModel(settings, _userRepository) { Roles = RoleRepository.FindRoles() };
            UpdateModel(viewModel);

            return View(viewModel);
        }

        [WeBlogAuthorize(Role.Admin)]
        public ActionResult Create()
        {
            return View(new CreateUserFormViewModel());
        }

        /// <summary>
        /// The new account is active at once; its password is made up and mailed to the user.
        /// </summary>
        [WeBlogAuthorize(Role.Admin), HttpPost]
        public ActionResult Create(CreateUserFormViewModel model)
        {
            // Only the email is checked here. Any other error can come only from model binding.
            CheckEmailUnused(model.Email, 0);
            if (!ModelState.IsValid)
                return View(model);

            var user = new User
            {
                FirstName = model.FirstName,
                LastName = model.LastName,
                Email = model.Email,
                RoleFlag = model.RoleFlag,
                Activated = true
            };
            // ResetPassword runs before Add, so the user is stored with the generated password in
            // place. The returned value goes into the notification mail.
            var password = user.ResetPassword();
            _userRepository.Add(user);
            _userRepository.Save();

            _emailService.SendAccountNotificationEmail(user, password);
            TempData.SetStatusMessage(Strings.Account_CredentialsSent);
            return RedirectToAction("Manage");
        }

        [WeBlogAuthorize(Role.Admin)]
        public ActionResult Edit(int id)
        {
            return View(new EditUserFormViewModel(_userRepository, id));
        }

        [WeBlogAuthorize(Role.Admin), HttpPost]
        public ActionResult Edit(int id, FormCollection form)
        {
            // The model is rebuilt from the repository for this id, and the posted fields are then
            // bound onto it.
            var viewModel = new EditUserFormViewModel(_userRepository, id);
            TryUpdateModel(viewModel);

            // Excluding the edited user's id lets that user keep their current email.
            CheckEmailUnused(viewModel.Email, id);
            // A blank new password leaves the password as it is.
            if (!string.IsNullOrWhiteSpace(viewModel.NewPassword))
                CheckNewPassword(viewModel.NewPassword, viewModel.ConfirmNewPassword, "NewPassword");

            if (!ModelState.IsValid)
                return View(viewModel);

            // The user is loaded again to apply the changes. Unlike MyAccount, RoleFlag is taken
            // from the form here.
            var user = _userRepository.FindById(id);
            user.FirstName = viewModel.FirstName;
            user.LastName = viewModel.LastName;
            user.Email = viewModel.Email;
            user.RoleFlag = viewModel.RoleFlag;
            if (!string.IsNullOrWhiteSpace(viewModel.NewPassword))
                user.Password = viewModel.NewPassword;
            _userRepository.Save();

            TempData.SetStatusMessage(Strings.Account_SavedSuccessfully);
            return RedirectToAction("Manage");
        }

        [WeBlogAuthorize(Role.Admin), HttpPost]
        public JsonResult Delete(int id)
        {
            // Any exception, including one from FindById or Save, becomes a failed JSON response
            // carrying the exception's message, so the caller gets JSON in every case.
            try
            {
                var user = _userRepository.FindById(id);
                // Never one's own account.
                if (!User.CanDeleteUser(user))
                    return Json(new JsonResponse { Success = false, Message = Strings.Validation_PermissionDenied });

                _userRepository.Delete(user);
                _userRepository.Save();
                return Json(new JsonResponse { Success = true, Message = string.Empty });
            }
            catch (Exception ex)
            {
                return Json(new JsonResponse { Success = false, Message = ex.Message });
            }
        }

        #endregion

        public ActionResult Details(int id)
        {
            // An unknown id gives NotFound before the profile model is built.
            if (_userRepository.FindById(id) == null)
                return NotFound();

            return View(new UserProfileModel(_userRepository, id));
        }

        /// <summary>
        /// Both tests run, so one key can collect two errors. With a minimum length of 6, password
        /// "abc" and confirmation "abd" add both the mismatch and the length error. A null password
        /// counts as empty, so it fails any minimum above 0.
        /// </summary>
        private void CheckNewPassword(string password, string confirmation, string key)
        {
            if (password != confirmation)
                ModelState.AddModelError(key, Strings.Account_PasswordsDoNotMatch);
            if ((password ?? string.Empty).Length < Application.Configuration.MinPasswordLength)
                ModelState.AddModelError(key, string.Format(Strings.Account_PasswordMinLength, Application.Configuration.MinPasswordLength));
        }

        /// <summary>
        /// Another account than the given one must not have the email.
        /// </summary>
        private void CheckEmailUnused(string email, int userId)
        {
            var other = _userRepository.FindByEmail(email);
            if (other != null && other.UserId != userId)
                ModelState.AddModelError("Email", Strings.Account_EmailAlreadyExists);
        }
    }
}
