/* 替身：Windows kernel32 的 GetPrivateProfileString / WritePrivateProfileString（INI 文件读写），
   编译为 libkernel32.so 放在程序目录，Mono 的 DllImport("kernel32") 会找到它。
   INI 格式：[节] 与 键=值 各占一行，节名和键名不区分大小写。 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

#define LINE_MAX_LEN 1024

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s))
    {
        s++;
    }
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
    {
        *--end = '\0';
    }
    return s;
}

/* 行是 [section] 时返回节名（去掉括号），否则返回 NULL */
static char *section_of(char *line)
{
    char *s = trim(line);
    char *close = strchr(s, ']');
    if (*s != '[' || close == NULL)
    {
        return NULL;
    }
    *close = '\0';
    return trim(s + 1);
}

/* 行是 key=value 且键名为 key 时返回值，否则返回 NULL */
static char *value_of(char *line, const char *key)
{
    char *eq = strchr(line, '=');
    if (eq == NULL)
    {
        return NULL;
    }
    *eq = '\0';
    if (strcasecmp(trim(line), key) != 0)
    {
        return NULL;
    }
    return trim(eq + 1);
}

int GetPrivateProfileString(const char *section, const char *key, const char *defVal, char *retVal, int size, const char *filePath)
{
    char line[LINE_MAX_LEN];
    const char *found = defVal ? defVal : "";
    char value[LINE_MAX_LEN];
    int inSection = 0;
    int len;
    FILE *fp = fopen(filePath, "r");

    if (fp != NULL)
    {
        while (fgets(line, sizeof(line), fp) != NULL)
        {
            char copy[LINE_MAX_LEN];
            char *name;
            char *v;
            strcpy(copy, line);
            name = section_of(copy);
            if (name != NULL)
            {
                inSection = strcasecmp(name, section) == 0;
            }
            else if (inSection && (v = value_of(line, key)) != NULL)
            {
                strcpy(value, v);
                found = value;
                break;
            }
        }
        fclose(fp);
    }
    if (size <= 0)
    {
        return 0;
    }
    len = (int)strlen(found);
    if (len > size - 1)
    {
        len = size - 1;
    }
    memcpy(retVal, found, len);
    retVal[len] = '\0';
    return len;
}

long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *filePath)
{
    char line[LINE_MAX_LEN];
    char *out = NULL;
    size_t outLen = 0;
    FILE *mem = open_memstream(&out, &outLen);
    FILE *fp = fopen(filePath, "r");
    int inSection = 0;
    int sectionSeen = 0;
    int written = 0;

    if (mem == NULL)
    {
        return 0;
    }
    while (fp != NULL && fgets(line, sizeof(line), fp) != NULL)
    {
        char copy[LINE_MAX_LEN];
        char *name;
        strcpy(copy, line);
        name = section_of(copy);
        if (name != NULL)
        {
            /* 离开要写的节时，键还没写就加在节末尾 */
            if (inSection && !written)
            {
                fprintf(mem, "%s=%s\n", key, val);
                written = 1;
            }
            inSection = strcasecmp(name, section) == 0;
            sectionSeen |= inSection;
        }
        else if (inSection && !written)
        {
            strcpy(copy, line);
            if (value_of(copy, key) != NULL)
            {
                fprintf(mem, "%s=%s\n", key, val);
                written = 1;
                continue;
            }
        }
        fputs(line, mem);
        if (line[strlen(line) - 1] != '\n')
        {
            fputc('\n', mem);
        }
    }
    if (fp != NULL)
    {
        fclose(fp);
    }
    if (!written)
    {
        if (!sectionSeen)
        {
            fprintf(mem, "[%s]\n", section);
        }
        fprintf(mem, "%s=%s\n", key, val);
    }
    fclose(mem);
    fp = fopen(filePath, "w");
    if (fp == NULL)
    {
        free(out);
        return 0;
    }
    fwrite(out, 1, outLen, fp);
    fclose(fp);
    free(out);
    return 1;
}
