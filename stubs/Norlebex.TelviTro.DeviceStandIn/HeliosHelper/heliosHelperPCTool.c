/* Stand-in for the maker's native Helios helper (heliosHelperPCTool.dll): the seven functions the program
   imports. The helper talks to the Helios device itself; here it hands every command to the simulated
   Helios device, which registers its handler with standin_setHandler. */
#include <stdio.h>
#include <string.h>

typedef void (*HeliosProgressCallback)(unsigned int progressState, unsigned int actualStep, unsigned int numSteps,
                                       void *obj, void *pInfo, unsigned int infoSize);
typedef int (*StandInHandler)(const char *command, char *answer, int answerSize);

#define ANSWER_SIZE 1024

static StandInHandler handler = 0;
static HeliosProgressCallback progressCallback = 0;
static void *progressObject = 0;
static char lastAnswer[ANSWER_SIZE];

/* progress states of the upload of an image, in order, and their text */
static const unsigned int updateSteps[] = { 1, 2, 3 };
static const char *stepDetails[] = { "Erasing flash", "Writing image", "Verifying image" };

/* the version an image names ("... firmware 1.3.0"), copied to version; 0 for a file that is no image */
static int imageVersion(const char *path, char *version, size_t size)
{
    char text[256];
    size_t count;
    unsigned int major, minor, build;
    const char *found;
    FILE *file = fopen(path, "rb");
    if (file == 0)
    {
        return 0;
    }
    count = fread(text, 1, sizeof(text) - 1, file);
    fclose(file);
    text[count] = '\0';
    found = strstr(text, "firmware ");
    if (found == 0 || sscanf(found, "firmware %u.%u.%u", &major, &minor, &build) != 3)
    {
        return 0;
    }
    snprintf(version, size, "%u.%u.%u", major, minor, build);
    return 1;
}

void standin_setHandler(StandInHandler h)
{
    handler = h;
}

/* called by the simulated device while it works on a command */
void standin_progress(unsigned int progressState, unsigned int actualStep, unsigned int numSteps)
{
    if (progressCallback != 0)
    {
        progressCallback(progressState, actualStep, numSteps, progressObject, 0, 0);
    }
}

void setVerboseMode(int v)
{
    (void)v;
}

int executeStr(const char *command_line)
{
    lastAnswer[0] = '\0';
    if (handler == 0)
    {
        strcpy(lastAnswer, "ERROR;no device");
        return 1;
    }
    return handler(command_line, lastAnswer, ANSWER_SIZE);
}

void getLastAnswerWithExtPointers(char *pToAnswer, int *pReturnedSize)
{
    /* the caller's buffer holds 1024 characters */
    strncpy(pToAnswer, lastAnswer, ANSWER_SIZE - 1);
    pToAnswer[ANSWER_SIZE - 1] = '\0';
    *pReturnedSize = (int)strlen(pToAnswer);
}

void getImageInfos(const char *pathToHeliosFile, char *imageInfos)
{
    /* the caller passes an empty StringBuilder: only a short text fits, the version; nothing for a
       file that is no image */
    if (!imageVersion(pathToHeliosFile, imageInfos, 16))
    {
        imageInfos[0] = '\0';
    }
}

void setProgressCallback(HeliosProgressCallback callback, void *pObj)
{
    progressCallback = callback;
    progressObject = pObj;
}

void getUpdateSteps(const char *imageName, unsigned int *pProgressSteps, unsigned int maxNumSteps, unsigned int *pNumSteps)
{
    unsigned int i;
    char version[16];
    /* an image is erased, written and verified; a file that is no image needs no step */
    unsigned int count = imageVersion(imageName, version, sizeof(version)) ? sizeof(updateSteps) / sizeof(updateSteps[0]) : 0;
    if (count > maxNumSteps)
    {
        count = maxNumSteps;
    }
    for (i = 0; i < count; i++)
    {
        pProgressSteps[i] = updateSteps[i];
    }
    *pNumSteps = count;
}

void getProgressStepDetails(unsigned int progressState, char *pToAnswer, unsigned int bufferSize, unsigned int *pReturnedSize)
{
    const char *text = (progressState >= 1 && progressState <= 3) ? stepDetails[progressState - 1] : "";
    strncpy(pToAnswer, text, bufferSize - 1);
    pToAnswer[bufferSize - 1] = '\0';
    *pReturnedSize = (unsigned int)strlen(pToAnswer);
}
