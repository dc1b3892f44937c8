<?xml version="1.0" encoding="utf-8"?>
<!-- Turns the serialized grid (GridDataSchema.Grid, as GridToClipboardFormatsConverter writes it) into plain text:
     one line per header row and per row, the values separated by tabs. The column groups' line (each caption
     followed by the tabs of the rest of its columns) is written when a group has a caption; a headers
     intersection (its pieces in a row) takes the first column, above the row captions. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
                xmlns:g="http://www.quarevia.com/Monitor/MonitorGridSchema.xsd">
  <xsl:output method="text" encoding="utf-8"/>

  <xsl:variable name="tab" select="'&#9;'"/>
  <xsl:variable name="newLine" select="'&#13;&#10;'"/>

  <xsl:template match="/g:Grid">
    <xsl:variable name="hasRowHeader" select="count(g:headersIntersection/g:headersIntersectionElement) &gt; 0"/>
    <xsl:if test="g:columnGroup[string-length(@caption) &gt; 0]">
      <xsl:if test="$hasRowHeader"><xsl:value-of select="$tab"/></xsl:if>
      <xsl:for-each select="g:columnGroup">
        <xsl:if test="position() &gt; 1"><xsl:value-of select="$tab"/></xsl:if>
        <xsl:value-of select="@caption"/>
        <xsl:call-template name="tabs">
          <xsl:with-param name="count" select="@columnCount - 1"/>
        </xsl:call-template>
      </xsl:for-each>
      <xsl:value-of select="$newLine"/>
    </xsl:if>
    <xsl:if test="$hasRowHeader">
      <xsl:for-each select="g:headersIntersection/g:headersIntersectionElement">
        <xsl:value-of select="@text"/>
      </xsl:for-each>
      <xsl:value-of select="$tab"/>
    </xsl:if>
    <xsl:for-each select="g:column | g:columnStub">
      <xsl:if test="position() &gt; 1"><xsl:value-of select="$tab"/></xsl:if>
      <xsl:value-of select="@caption"/>
    </xsl:for-each>
    <xsl:value-of select="$newLine"/>
    <xsl:for-each select="g:row">
      <xsl:if test="$hasRowHeader">
        <xsl:value-of select="@caption"/>
        <xsl:value-of select="$tab"/>
      </xsl:if>
      <xsl:for-each select="g:cell">
        <xsl:if test="position() &gt; 1"><xsl:value-of select="$tab"/></xsl:if>
        <xsl:value-of select="@text"/>
      </xsl:for-each>
      <xsl:value-of select="$newLine"/>
    </xsl:for-each>
  </xsl:template>

  <!-- Writes count tabs (none for zero or less). -->
  <xsl:template name="tabs">
    <xsl:param name="count"/>
    <xsl:if test="$count &gt; 0">
      <xsl:value-of select="$tab"/>
      <xsl:call-template name="tabs">
        <xsl:with-param name="count" select="$count - 1"/>
      </xsl:call-template>
    </xsl:if>
  </xsl:template>
</xsl:stylesheet>
