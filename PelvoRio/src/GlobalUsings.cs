// The toast service is the library's single IToastText; the app names it without a namespace.
global using IToastText = priroVel.Forms.Pages.IToastText;
global using ToastLength = priroVel.Forms.Pages.ToastLength;
