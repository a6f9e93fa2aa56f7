/* Stand-in for the game's macOS-only native plugin BBBGP (not the plugin itself), built as
 * libBBBGP.so beside the player. The help page opens with xdg-open from data/ beside this library;
 * BGPublish copies /tmp/bbbrg/ to the folder named by BBBGP_PUBLISH_DIR (no network). Returned
 * strings are malloc'ed: .NET frees them with free(). */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <libgen.h>
#include <pwd.h>
#include <spawn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/wait.h>
#include <unistd.h>

extern char **environ;

static pid_t run(char *const argv[])
{
	pid_t pid;
	posix_spawnp(&pid, argv[0], NULL, NULL, argv, environ);
	return pid;
}

char *BGInitializeMenu(void) { return strdup(""); }

int BGInitializeHelp(void) { return 0; }

/* One help page covers every game, so the name is not used. */
int LoadHelpPage(const char *gameName)
{
	Dl_info info;
	char library[4096], url[4200];
	dladdr((void *)LoadHelpPage, &info);
	snprintf(library, sizeof library, "%s", info.dli_fname);
	snprintf(url, sizeof url, "file://%s/data/help/index.html", dirname(library));
	char *argv[] = { "xdg-open", url, NULL };
	run(argv);
	return 0;
}

void BGInitializeDotMac(void) {}

void BGPublish(void)
{
	char *argv[] = { "cp", "-R", "/tmp/bbbrg/.", getenv("BBBGP_PUBLISH_DIR"), NULL };
	waitpid(run(argv), NULL, 0);
}

/* The full name from the user's account (gecos up to its first comma), else the login name. */
char *BGFullUserName(void)
{
	struct passwd *pw = getpwuid(getuid());
	size_t length = strcspn(pw->pw_gecos, ",");
	return length > 0 ? strndup(pw->pw_gecos, length) : strdup(pw->pw_name);
}
